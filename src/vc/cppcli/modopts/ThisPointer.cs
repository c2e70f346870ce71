namespace vc.cppcli.modopts
{
	/// <summary>
	/// Has no members, so it holds no data. Only the type itself is referenced.
	/// </summary>
	internal class ThisPointer
	{

	}
}
