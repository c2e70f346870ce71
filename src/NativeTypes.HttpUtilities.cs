using System.Runtime.InteropServices;

// URL and file name helpers used by the crawler (Module1.TextSegments.cs,
// Module1.RandomAndTables.cs, Module1.StreamRecords.cs).
namespace Utilities
{
	/// <summary>
	/// DUrl text +0 (data pointer +32), DStrings +36..+324, bytes +440/+448, ints +444/+452/+456
	/// (fta, ftd, ftf, fth, fuc); minimum.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size = 460)]
	internal unsafe struct Url
	{
	}

	/// <summary>A DFilename: the code uses it only as a DString at +0 (fqa, FilenameInitWithRoot).</summary>
	[StructLayout(LayoutKind.Sequential, Size = 36)]
	internal unsafe struct Filename
	{
	}

	/// <summary>Bits OR-ed into Url +452 (fth); the code names no value.</summary>
	internal enum UrlSecurityFlags
	{
	}
}
