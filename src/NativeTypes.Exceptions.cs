// Native exceptions whose message text starts at +12; the length of the text is not in the code.

internal unsafe struct StackGuardException
{
}

internal unsafe struct MathException
{
}

internal unsafe struct RangeException
{
}

/// <summary>
/// Its message pointer. The offset of the field is not in the code (+0 assumed).
/// </summary>
internal unsafe struct allocator_exception
{
    public sbyte* what;
}

namespace evveVanNetApi4
{
    /// <summary>
    /// Native exception (message text at +12), the one Module1.FilesAndExceptions.cs reaches
    /// through "using evveVanNetApi4;". Kept in this namespace so that it does not hide
    /// System.NotImplementedException elsewhere.
    /// </summary>
    internal unsafe struct NotImplementedException
    {
    }
}
