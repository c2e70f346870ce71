using System.Runtime.InteropServices;

/// <summary>
/// Entry array (ls, 160-byte IndexLibraryEntry items, fallback item at +212), DStrings at +372 and
/// +408.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 444)]
internal unsafe struct CIndexLibrary
{
}

/// <summary>
/// DString at +0, int at +36, DStringSet at +40, int at +140.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 144)]
internal unsafe struct CFileTypeTableItem
{
}

/// <summary>
/// DString at +0, DStringSet at +36; table items are 136 bytes apart.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 136)]
internal unsafe struct CUserThesaurusItem
{
}

/// <summary>
/// Strings at +0, +116 and +232, DStringSet at +348, flag word at +452 spread by eta into the
/// bytes at +456 to +459; table items are 460 bytes apart.
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 460)]
internal unsafe struct CTextFieldTableItem
{
    [FieldOffset(448)] public int fRecords;
    [FieldOffset(452)] public int fPosSensitive;
    [FieldOffset(456)] public bool fIfSensitive;
    [FieldOffset(457)] public bool fIfAvailable;
    [FieldOffset(458)] public bool fPurged;
}

/// <summary>
/// DStrings at +0 and +36; table items are 76 bytes apart.
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 76)]
internal unsafe struct CStemmingRule
{
    [FieldOffset(72)] public int fCheckCorrectTransform;
}

/// <summary>
/// Int at +0, DStrings at +4 and +40, DStringSet at +76; table items are 176 bytes apart.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 176)]
internal unsafe struct CSplitRulesTableItem
{
}

/// <summary>
/// Name and value DStrings at +0 and +36; table items are 72 bytes apart.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 72)]
internal unsafe struct CMacroTableItem
{
}

/// <summary>
/// The wide-character OS version record: major at +4, minor at +8, platform at +16, CSD text
/// (256 bytes) at +20, service pack at +276.
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 284)]
internal unsafe struct CWindowsVersionInfo
{
    [FieldOffset(4)] public uint dwMajorVersion;
    [FieldOffset(8)] public uint dwMinorVersion;
    [FieldOffset(276)] public ushort wServicePackMajor;
}

/// <summary>
/// CWindowsVersionInfo followed by the version as major * 100 + minor at +284.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 288)]
internal unsafe struct CWindowsEnvir
{
}

/// <summary>
/// Int at +4, read as a count.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal unsafe struct CMicrosoftOutlookInfo
{
}

/// <summary>
/// The open key handle at +0.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal unsafe struct CRegistryKey
{
}

/// <summary>
/// Ints at +0 and +36, passed to the logger.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 40)]
internal unsafe struct CLogFunction
{
}

/// <summary>
/// Abort flags at +16 and +32.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 36)]
internal unsafe struct CAbortChecker
{
}

/// <summary>
/// Dirty and running flags at +32 and +33, clock values at +36 and +40, total at +48, split
/// milliseconds and seconds at +56 and +64.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 72)]
internal unsafe struct CSimpleTimer
{
}
