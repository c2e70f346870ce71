using System.Runtime.InteropServices;

/// <summary>
/// Component record: 100 at +0, ProgramVersionNumber at +4, name pointer at +28, ints at +76 and
/// +80 (a child takes its parent's +76 at +80), next sibling at +84, first child at +88; ints up to
/// +96.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 100)]
internal unsafe struct Component
{
}

/// <summary>
/// Component pointer array (pe, 20 bytes) at +104: count at +108, data at +112, spare slot at
/// +116. Minimum size.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 124)]
internal unsafe struct SBOM_Builder
{
}

/// <summary>
/// Major, minor, sub and build at +0 to +12, "set" flag at +16; Component has it at +4 and its next
/// field at +24.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 20)]
internal unsafe struct ProgramVersionNumber
{
}

/// <summary>
/// Year (16 bits) at +0, then six bytes at +2 to +7.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal unsafe struct UtcDate
{
}
