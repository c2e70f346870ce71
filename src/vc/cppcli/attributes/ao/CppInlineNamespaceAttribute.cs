using System;

namespace vc.cppcli.attributes.ao
{
	/// <summary>
	/// The argument is not stored. AllowMultiple lets the assembly carry several instances.
	/// </summary>
	[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
	internal class CppInlineNamespaceAttribute : Attribute
	{
		public CppInlineNamespaceAttribute(string text1)
		{
		}

	}
}
