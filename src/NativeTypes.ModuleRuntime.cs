using System;
using System.Runtime.InteropServices;

namespace std
{
    /// <summary>
    /// Two words: the first is copied, the second starts at zero in a new copy.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    internal unsafe struct _Iterator_base12
    {
    }

    /// <summary>
    /// No state: its functions only pass pointers through.
    /// </summary>
    internal unsafe struct ha
    {
    }

    /// <summary>
    /// Only used through pointers; its functions do nothing and its size is not in the code.
    /// </summary>
    internal unsafe struct gy
    {
        /// <summary>
        /// Only used through pointers; its size is not in the code.
        /// </summary>
        internal unsafe struct _Bxty
        {
        }
    }

    /// <summary>
    /// Character allocator without state: its functions only pass pointers through.
    /// </summary>
    internal unsafe struct CharAllocator
    {
    }

    /// <summary>
    /// No state: its functions do nothing.
    /// </summary>
    internal unsafe struct ProxyAllocator
    {
    }

    /// <summary>
    /// Inline buffer or pointer (+0), length, capacity at +20: a capacity above 15 means the
    /// characters are stored outside.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 24)]
    internal unsafe struct StringValue
    {
        /// <summary>
        /// The 16-byte inline buffer, or the pointer to outside storage.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Size = 16)]
        internal unsafe struct _Bxty
        {
        }
    }

    // Stream types of the stream externs in Module1.Externs.cs, only used through pointers; their
    // sizes are not in the code.

    internal unsafe struct StreamBase
    {
    }

    internal unsafe struct go
    {
    }

    internal unsafe struct gt
    {
    }

    internal unsafe struct gu
    {
    }

    internal unsafe struct ios_base
    {
    }

    /// <summary>
    /// Tag that selects the allocation that returns null instead of throwing.
    /// </summary>
    internal struct nothrow_t
    {
    }
}

namespace g
{
    /// <summary>
    /// Value of the fixed-address progress statics in Module1; the code only resets them to
    /// default.
    /// </summary>
    internal struct Progress
    {
    }

    /// <summary>
    /// Used as its StringHandleSlot: the GCHandle of the current load-stage message at +0.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal unsafe struct LanguageSupport
    {
    }
}

// Tags that select the placement forms of new and delete.

namespace o
{
    internal struct __clr_placement_new_t
    {
    }
}

namespace ao
{
    internal struct __clr_placement_new_t
    {
    }
}

namespace PlacementTags
{
    internal struct __clr_placement_new_t
    {
    }
}

namespace PlacementTagsAlt
{
    internal struct __clr_placement_new_t
    {
    }
}

/// <summary>
/// Only used through pointers by the exception externs in Module1.Externs.cs; its size is not in
/// the code.
/// </summary>
internal unsafe struct __std_exception_data
{
}

internal enum __scrt_native_startup_state
{
    uninitialized
}

/// <summary>
/// Thrown when the module fails to load; the message names the stage that failed.
/// </summary>
internal class ModuleLoadException : Exception
{
    internal ModuleLoadException(string message)
        : base(message)
    {
    }

    internal ModuleLoadException(string message, Exception innerException)
        : base(message, innerException)
    {
    }
}

/// <summary>
/// Thrown when cleaning up after a failed load fails too: the load failure is the inner exception
/// and the cleanup failure (null for a non-CLS exception) is kept as NestedException, so neither is
/// lost.
/// </summary>
internal class ModuleLoadExceptionHandlerException : ModuleLoadException
{
    internal ModuleLoadExceptionHandlerException(string message, Exception innerException, Exception nestedException)
        : base(message, innerException)
    {
        NestedException = nestedException;
    }

    internal Exception NestedException { get; }
}

/// <summary>
/// Marker type whose Module is this assembly's module.
/// </summary>
internal static class ThisModule
{
}
