using System.Runtime.InteropServices;

namespace ATL
{
    /// <summary>
    /// Wide string: the pointer to its characters at +0, with the CStringData header 16 bytes before
    /// them.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal unsafe struct WideCString
    {
    }

    /// <summary>
    /// Base of ATL.WideCString, same layout: the character pointer at +0.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal unsafe struct WideCStringBase
    {
    }

    /// <summary>
    /// String header: manager at +0, length at +4, capacity at +8, reference count at +12; the
    /// characters follow at +16.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    internal unsafe struct CStringData
    {
    }

    /// <summary>
    /// The empty string: a CStringData header (+0 to +15) and two zero characters at +16 and +18.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 20)]
    internal unsafe struct CNilStringData
    {
    }

    /// <summary>
    /// Heap handle at +4; nothing past it is read.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    internal unsafe struct CWin32Heap
    {
    }

    /// <summary>
    /// Only used through pointers; its size is not in the code.
    /// </summary>
    internal unsafe struct IAtlStringMgr
    {
    }

    /// <summary>
    /// Only used through pointers (passed on as an IAtlStringMgr); its size is not in the code.
    /// </summary>
    internal unsafe struct CAtlStringMgr
    {
    }

    namespace ATLImplementationDetails
    {
        /// <summary>
        /// Only used through pointers; its size is not in the code.
        /// </summary>
        internal unsafe struct CAtlStringMgrStaticInitializer
        {
        }
    }

    /// <summary>
    /// String resource entry: length in characters at +0, the characters (no terminator) from +2.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal unsafe struct ATLSTRINGRESOURCEIMAGE
    {
    }

    /// <summary>
    /// The HRESULT at +0.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal unsafe struct CAtlException
    {
    }

    /// <summary>
    /// A critical section: passed on as an _RTL_CRITICAL_SECTION, and _ATL_WIN_MODULE70 has one at +4
    /// followed by its next field at +28.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 24)]
    internal unsafe struct CComCriticalSection
    {
    }

    /// <summary>
    /// Module instance handle at +4; nothing past it is read.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    internal unsafe struct CAtlBaseModule
    {
    }

    /// <summary>
    /// The BSTR at +0.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal unsafe struct CComBSTR
    {
    }

    /// <summary>
    /// Used as a tagVARIANT: type at +0, an error HRESULT stored at +8.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    internal unsafe struct CComVariant
    {
    }

    /// <summary>
    /// The handle at +0.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal unsafe struct CHandle
    {
    }

    /// <summary>
    /// Only used through pointers; its size is not in the code.
    /// </summary>
    internal unsafe struct CAtlReleaseManagedClassFactories
    {
    }

    /// <summary>
    /// Key at +0, WOW64 flags at +4, transaction manager pointer at +8.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 12)]
    internal unsafe struct CRegKey
    {
    }

    /// <summary>
    /// Only used through pointers (CRegKey +8); its size is not in the code.
    /// </summary>
    internal unsafe struct CAtlTransactionManager
    {
    }

    /// <summary>
    /// The size field at +0 must read 44; critical section at +4, window list pointer at +28.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 44)]
    internal unsafe struct _ATL_WIN_MODULE70
    {
    }

    // The conversion results below are only handed back by functions that return their first
    // argument; none has any state the code reads, so their sizes are not in the code.

    internal unsafe struct qp
    {
    }

    internal unsafe struct qr
    {
    }

    internal unsafe struct qt
    {
    }

    internal unsafe struct qv
    {
    }

    internal unsafe struct qx
    {
    }

    internal unsafe struct qz
    {
    }

    internal unsafe struct rb
    {
    }

    internal unsafe struct rd
    {
    }

    internal unsafe struct rf
    {
    }

    internal unsafe struct rh
    {
    }

    internal unsafe struct rj
    {
    }

    internal unsafe struct rl
    {
    }

    internal unsafe struct rn
    {
    }

    internal unsafe struct rp
    {
    }

    internal unsafe struct rr
    {
    }

    internal unsafe struct rt
    {
    }

    internal unsafe struct rv
    {
    }

    internal unsafe struct rx
    {
    }

    internal unsafe struct rz
    {
    }

    internal unsafe struct sb
    {
    }

    internal unsafe struct sd
    {
    }

    internal unsafe struct sf
    {
    }

    internal unsafe struct sh
    {
    }
}

namespace std
{
    /// <summary>
    /// Two words, both zeroed before a copy.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    internal unsafe struct exception_ptr
    {
    }

    /// <summary>
    /// The once flag and the flags to complete it with.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    internal unsafe struct _Init_once_completer
    {
        public void* _G_W;
        public int _G_Optional;
    }

    /// <summary>
    /// Only used through pointers; its size is not in the code.
    /// </summary>
    internal unsafe struct kk
    {
    }

    /// <summary>
    /// Output stream, only used through pointers; its size is not in the code.
    /// </summary>
    internal unsafe struct mu
    {
    }

    /// <summary>
    /// Output stream, only used through pointers; its size is not in the code.
    /// </summary>
    internal unsafe struct ostream
    {
        /// <summary>
        /// The stream at +0, the ok flag at +4.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Size = 8)]
        internal unsafe struct sentry
        {
        }
    }

    /// <summary>
    /// Character allocator without state: its functions only pass pointers through.
    /// </summary>
    internal unsafe struct char_allocator
    {
    }

    /// <summary>
    /// Starts with its allocator; its size is not in the code.
    /// </summary>
    internal unsafe struct string_pair
    {
    }

    /// <summary>
    /// Starts with its allocator; its size is not in the code.
    /// </summary>
    internal unsafe struct string_storage
    {
    }

    /// <summary>
    /// Inline buffer or pointer (+0), length, capacity at +20: a capacity above 15 means the
    /// characters are stored outside.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 24)]
    internal unsafe struct string_val
    {
        /// <summary>
        /// The 16-byte inline buffer, or the pointer to outside storage.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Size = 16)]
        internal unsafe struct _Bxty
        {
        }
    }

    /// <summary>
    /// No state: its functions do nothing.
    /// </summary>
    internal unsafe struct _Container_base0
    {
    }

    /// <summary>
    /// No state: its functions do nothing.
    /// </summary>
    internal unsafe struct _Fake_allocator
    {
    }

    /// <summary>
    /// No state: its functions do nothing.
    /// </summary>
    internal unsafe struct _Fake_proxy_ptr_impl
    {
    }
}

namespace ad
{
    /// <summary>
    /// Tag that selects the placement forms of new and delete.
    /// </summary>
    internal struct __clr_placement_new_t
    {
    }
}
