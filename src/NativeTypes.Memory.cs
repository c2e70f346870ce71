using System.Runtime.InteropServices;

/// <summary>
/// Byte total at +8, holder of the MemAllocatorInternal.CAllocatedBlockTable at +88.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 96)]
internal unsafe struct CMemAllocator
{
    /// <summary>
    /// Free position at +0, bytes left at +4.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    internal unsafe struct MemBlock
    {
    }
}

namespace Arenas
{
    /// <summary>
    /// Flag at +4, counters at +12 to +32, block-table holders (mc) at +40 and +48.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 56)]
    internal unsafe struct CMemAllocatorMT
    {
        /// <summary>
        /// Free position at +0, bytes left at +4.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Size = 8)]
        internal unsafe struct MemBlock
        {
        }
    }
}

namespace MemAllocator
{
    /// <summary>
    /// Allocated and freed as 140 bytes; counters at +124 and +132.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 140)]
    internal unsafe struct CAllocatedBlockTable
    {
    }

    /// <summary>
    /// A 12-byte exception base, 16 bytes copied from +12 and an int at +28.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 32)]
    internal unsafe struct overwrite_exception
    {
    }
}

namespace MemAllocatorInternal
{
    /// <summary>
    /// Allocated as 56 bytes: block pointer array at +0, list at +20, counters at +40 to +48.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 56)]
    internal unsafe struct CAllocatedBlockTable
    {
    }
}

namespace NumUtils
{
    [StructLayout(LayoutKind.Sequential, Size = 1)]
    internal unsafe struct sbool
    {
    }

    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal unsafe struct es
    {
        public IAllocator* pointer;
    }
}

/// <summary>
/// Holds 4 bytes, cleared by InitStackGuardMember.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal unsafe struct CStackGuardMember
{
}

/// <summary>
/// Text at +0, int at +32.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 36)]
internal unsafe struct CArrayErrorHandler
{
}

/// <summary>
/// Message text (256 bytes) at +0, its length at +256.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 260)]
internal unsafe struct CExceptionMessage
{
}
