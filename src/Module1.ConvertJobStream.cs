internal partial class Module1
{
	/// <summary>
	/// Sets the convert job's engine record (at +724) to read its input from stream (+744), with no
	/// input text (+736, +740); as SetConvertJobText, the stream is not copied and must stay valid
	/// until the conversion has run. A null stream leaves the record with neither.
	/// </summary>
	internal unsafe static void SetConvertJobStream(DFileConvertJob* a, dtsInputStream* stream)
	{
		*(int*)((byte*)a + 736) = 0;
		*(int*)((byte*)a + 740) = 0;
		*(int*)((byte*)a + 744) = (int)stream;
	}
}
