// Stand-in for the C++ runtime's operator new and delete (and their renamed forms AllocateMemory,
// AllocateNoThrow, ReleaseMemory, ReleaseSized, FreeNarrowString), the C runtime's free, the Win32
// heap functions (HeapAlloc, HeapFree, HeapSize), EncodePointer/DecodePointer, IsBadCodePtr and the
// C++ runtime helpers for exceptions, exception_ptr and one-time initialization. All memory comes from
// Marshal.AllocHGlobal, so any of the release functions frees any block.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Cryptography;

internal unsafe partial class Module1
{
	/// <summary>
	/// Sizes of the blocks handed out by HeapAlloc, for HeapSize.
	/// </summary>
	private static readonly Dictionary<IntPtr, uint> heapBlockSizes = new Dictionary<IntPtr, uint>();

	private static readonly uint pointerCookie = NewPointerCookie();

	/// <summary>
	/// operator new: never returns null; a failed allocation throws OutOfMemoryException (the
	/// managed form of bad_alloc). A zero size still gives a distinct block.
	/// </summary>
	internal static void* @new(uint size)
	{
		return (void*)Marshal.AllocHGlobal((IntPtr)(size == 0 ? 1u : size));
	}

	internal static void* AllocateMemory(uint p0)
	{
		return @new(p0);
	}

	/// <summary>
	/// operator new with nothrow_t: null instead of an exception.
	/// </summary>
	internal static void* AllocateNoThrow(uint p0, std.nothrow_t* p1)
	{
		try
		{
			return @new(p0);
		}
		catch (OutOfMemoryException)
		{
			return null;
		}
	}

	internal static void delete(void* p0)
	{
		if (p0 != null)
		{
			Marshal.FreeHGlobal((IntPtr)p0);
		}
	}

	internal static void delete(void* p0, uint p1)
	{
		delete(p0);
	}

	internal static void ReleaseMemory(void* p0)
	{
		delete(p0);
	}

	internal static void ReleaseSized(void* p0, uint p1)
	{
		delete(p0);
	}

	internal static void free(void* p0)
	{
		delete(p0);
	}

	internal static void FreeNarrowString(sbyte* p0)
	{
		delete(p0);
	}

	/// <summary>
	/// One process heap: the heap handle is not used. Flag 8 (HEAP_ZERO_MEMORY) zeroes the block.
	/// Returns null when the memory is exhausted.
	/// </summary>
	internal static void* HeapAlloc(int hHeap, uint dwFlags, uint dwBytes)
	{
		IntPtr block;
		try
		{
			block = Marshal.AllocHGlobal((IntPtr)(dwBytes == 0 ? 1u : dwBytes));
		}
		catch (OutOfMemoryException)
		{
			SetLastErrorCode(8);
			return null;
		}
		if ((dwFlags & 8) != 0)
		{
			for (uint i = 0; i < dwBytes; i++)
			{
				((byte*)block)[i] = 0;
			}
		}
		lock (heapBlockSizes)
		{
			heapBlockSizes[block] = dwBytes;
		}
		return (void*)block;
	}

	/// <summary>
	/// Returns 0 with error 87 for a pointer HeapAlloc did not return.
	/// </summary>
	internal static int HeapFree(int hHeap, uint dwFlags, void* lpMem)
	{
		lock (heapBlockSizes)
		{
			if (!heapBlockSizes.Remove((IntPtr)lpMem))
			{
				SetLastErrorCode(87);
				return 0;
			}
		}
		Marshal.FreeHGlobal((IntPtr)lpMem);
		return 1;
	}

	/// <summary>
	/// The size asked of HeapAlloc, or 0xFFFFFFFF for an unknown pointer.
	/// </summary>
	internal static uint HeapSize(int hHeap, uint dwFlags, void* lpMem)
	{
		lock (heapBlockSizes)
		{
			uint size;
			if (heapBlockSizes.TryGetValue((IntPtr)lpMem, out size))
			{
				return size;
			}
		}
		SetLastErrorCode(87);
		return uint.MaxValue;
	}

	/// <summary>
	/// Reports an array size whose byte count overflows, as bad_array_new_length (a bad_alloc).
	/// </summary>
	internal static void ThrowBadArrayLength()
	{
		throw new OutOfMemoryException("bad array new length");
	}

	private static uint NewPointerCookie()
	{
		var bytes = new byte[4];
		using (var random = RandomNumberGenerator.Create())
		{
			random.GetBytes(bytes);
		}
		return BitConverter.ToUInt32(bytes, 0);
	}

	/// <summary>
	/// Reverses EncodePointer. A stored encoded value is not a usable address until it passes
	/// through here, so decode before calling or comparing it.
	/// </summary>
	public static void* DecodePointer(void* _Ptr)
	{
		return (void*)((uint)_Ptr ^ pointerCookie);
	}

	/// <summary>
	/// The encoded value depends on a per-process secret, so it means something only inside this
	/// process and must never be persisted or handed to another process.
	/// </summary>
	public static void* EncodePointer(void* _Ptr)
	{
		return (void*)((uint)_Ptr ^ pointerCookie);
	}

	/// <summary>
	/// Nonzero when p0 is not an address of readable memory in this process: null, or outside
	/// every readable mapping (read from /proc/self/maps where the system has it).
	/// </summary>
	[HandleProcessCorruptedStateExceptions]
	[SecurityCritical]
	internal static int IsBadCodePtr(int p0)
	{
		if (p0 == 0)
		{
			return 1;
		}
		ulong address = (uint)p0;
		const string maps = "/proc/self/maps";
		if (File.Exists(maps))
		{
			foreach (string line in File.ReadLines(maps))
			{
				// "start-end perms ...", addresses in hex.
				int dash = line.IndexOf('-');
				int space = line.IndexOf(' ');
				if (dash < 0 || space < dash || line.Length < space + 2)
				{
					continue;
				}
				ulong start = Convert.ToUInt64(line.Substring(0, dash), 16);
				ulong end = Convert.ToUInt64(line.Substring(dash + 1, space - dash - 1), 16);
				if (address >= start && address < end)
				{
					return line[space + 1] == 'r' ? 0 : 1;
				}
			}
			return 1;
		}
		try
		{
			Marshal.ReadByte((IntPtr)p0);
			return 0;
		}
		catch (AccessViolationException)
		{
			return 1;
		}
	}

	/// <summary>
	/// Copies the message of a std::exception (pointer at +0, own-copy flag at +4): a message the
	/// source owns is duplicated, so each side frees its own.
	/// </summary>
	internal static void __std_exception_copy(__std_exception_data* p0, __std_exception_data* p1)
	{
		sbyte* what = *(sbyte**)p0;
		if (*((byte*)p0 + 4) != 0 && what != null)
		{
			uint size = StrLen(what) + 1;
			sbyte* copy = (sbyte*)@new(size);
			Buffer.MemoryCopy(what, copy, size, size);
			*(sbyte**)p1 = copy;
			*((byte*)p1 + 4) = 1;
		}
		else
		{
			*(sbyte**)p1 = what;
			*((byte*)p1 + 4) = 0;
		}
	}

	internal static void __std_exception_destroy(__std_exception_data* p0)
	{
		if (*((byte*)p0 + 4) != 0)
		{
			free(*(void**)p0);
		}
		*(void**)p0 = null;
		*((byte*)p0 + 4) = 0;
	}

	/// <summary>
	/// Copies the two words of an exception_ptr. Nothing in this library captures an exception
	/// into one, so both words are always null and there is no shared record to count.
	/// </summary>
	internal static void __ExceptionPtrCopy(void* p0, void* p1)
	{
		*(int*)p0 = *(int*)p1;
		*((int*)p0 + 1) = *((int*)p1 + 1);
	}

	internal static void __ExceptionPtrDestroy(void* p0)
	{
		*(int*)p0 = 0;
		*((int*)p0 + 1) = 0;
	}

	[ThreadStatic]
	private static void** currentExceptionSlot;

	[ThreadStatic]
	private static void** currentExceptionContextSlot;

	/// <summary>
	/// This thread's slot for the exception record being handled.
	/// </summary>
	internal static void** __current_exception()
	{
		if (currentExceptionSlot == null)
		{
			currentExceptionSlot = (void**)@new(4);
			*currentExceptionSlot = null;
		}
		return currentExceptionSlot;
	}

	/// <summary>
	/// This thread's slot for the context record of the exception being handled.
	/// </summary>
	internal static void** __current_exception_context()
	{
		if (currentExceptionContextSlot == null)
		{
			currentExceptionContextSlot = (void**)@new(4);
			*currentExceptionContextSlot = null;
		}
		return currentExceptionContextSlot;
	}

	/// <summary>
	/// std::terminate: ends the process at once. Does not return.
	/// </summary>
	internal static void terminate()
	{
		Environment.FailFast("terminate: an unhandled C++ exception");
	}

	/// <summary>
	/// Ends the process at once. Does not return.
	/// </summary>
	internal static void abort()
	{
		Environment.FailFast("abort");
	}

	/// <summary>
	/// Completes the one-time initialization held in the 4-byte cell p0 (0 not started, 1 begun,
	/// 2 done). Flag 4 (failed) returns it to not started. Returns 0 when it was not begun.
	/// </summary>
	internal static int __std_init_once_complete_clr(void* p0, uint p1, int p2)
	{
		int next = (p1 & 4) != 0 ? 0 : 2;
		if (System.Threading.Interlocked.CompareExchange(ref *(int*)p0, next, 1) != 1)
		{
			SetLastErrorCode(87);
			return 0;
		}
		return 1;
	}

	internal static void __std_init_once_link_alternate_names_and_abort()
	{
		abort();
	}

	/// <summary>
	/// The vector destructor iterator: runs destructor on each of the count elements of size bytes
	/// from ptr, last element first.
	/// </summary>
	internal static void __ehvec_dtor(void* ptr, uint size, uint count, delegate*<void*, void> destructor)
	{
		byte* element = (byte*)ptr + size * count;
		while (count-- > 0)
		{
			element -= size;
			destructor(element);
		}
	}
}
