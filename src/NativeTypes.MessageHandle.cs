using System.Runtime.InteropServices;

/// <summary>
/// GCHandle slot at the start of g.LanguageSupport: the handle of the current error message string
/// (AllocHandle, SetHandleString, GetHandleString, FreeHandle).
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal unsafe struct StringHandleSlot
{
}
