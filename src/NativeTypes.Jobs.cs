using System.Runtime.InteropServices;

namespace InternalApiIndexJob
{
    /// <summary>
    /// Progress record with its seven strings copied into buffers at +288 to +408 (20 bytes each).
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 428)]
    internal unsafe struct CIndexProgressWithBuffers
    {
    }

    /// <summary>
    /// Merge status with its name string copied into the buffer at +112.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 132)]
    internal unsafe struct CMergeStatusWithBuffers
    {
    }

    /// <summary>
    /// Verify status with its name string copied into the buffer at +112.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 132)]
    internal unsafe struct CVerifyStatusWithBuffers
    {
    }

    /// <summary>
    /// Progress at +0, merge status at +428, verify status at +560, valid flags at +692 to +700,
    /// serial at +704, kind at +708. Deleted as 712 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 712)]
    internal unsafe struct CJobStatus
    {
    }

    /// <summary>
    /// Job array holder at +144.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 160)]
    internal unsafe struct CJobQueue
    {
    }

    /// <summary>
    /// Name pointers at +44 and +76, dates at +140 and +147, name buffers (512 bytes) at +154 and
    /// +666, copied dates at +1182 and +1189, stream pointers at +1776 and +1780.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 1784)]
    internal unsafe struct CInputStreamMaker
    {
    }

    [StructLayout(LayoutKind.Sequential)]
    internal unsafe struct CApiIndexJob
    {
    }
}

/// <summary>
/// Allocated and freed as 3404 bytes; used as a DFileConvertJob.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 3404)]
internal unsafe struct CInternalApiConvertJob
{
}
