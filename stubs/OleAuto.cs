// Stand-in for the OLE Automation functions on BSTR (SysAllocStringLen, SysAllocStringByteLen,
// SysStringByteLen) and VARIANT (VariantCopy). A BSTR is laid out as on Windows: a 4-byte byte
// count, then the text, then a 2-byte terminator; the pointer is to the text. The block comes from
// Marshal.AllocHGlobal.
using System;
using System.Runtime.InteropServices;

internal unsafe partial class Module1
{
	/// <summary>
	/// Allocates p1 characters plus a terminator and copies p1 characters from p0. A null p0 leaves
	/// the contents uninitialized. The result is a BSTR; null when memory is exhausted.
	/// </summary>
	internal static char* SysAllocStringLen(char* p0, uint p1)
	{
		return (char*)SysAllocStringByteLen(p0, p1 * 2);
	}

	/// <summary>
	/// A BSTR of p1 bytes copied from p0 (left uninitialized when p0 is null), then a 2-byte
	/// terminator.
	/// </summary>
	internal static char* SysAllocStringByteLen(void* p0, uint p1)
	{
		byte* block;
		try
		{
			block = (byte*)Marshal.AllocHGlobal((IntPtr)((long)p1 + 6));
		}
		catch (OutOfMemoryException)
		{
			return null;
		}
		*(uint*)block = p1;
		if (p0 != null)
		{
			Buffer.MemoryCopy(p0, block + 4, p1, p1);
		}
		block[4 + p1] = 0;
		block[5 + p1] = 0;
		return (char*)(block + 4);
	}

	/// <summary>
	/// The byte count of a BSTR (the 4 bytes before it); 0 for null.
	/// </summary>
	internal static uint SysStringByteLen(uint p0)
	{
		return p0 == 0 ? 0 : *((uint*)p0 - 1);
	}

	/// <summary>
	/// Empties a VARIANT: its BSTR is freed, its interface released.
	/// </summary>
	private static void ClearVariant(tagVARIANT* variant)
	{
		if (variant->vt == 8 && variant->pointer != null)
		{
			Marshal.FreeHGlobal((IntPtr)((byte*)variant->pointer - 4));
		}
		else if ((variant->vt == 9 || variant->vt == 13) && variant->pointer != null)
		{
			// IUnknown::Release, the third entry of the interface's table.
			((delegate* unmanaged[Stdcall]<void*, uint>)(*(void***)variant->pointer)[2])(variant->pointer);
		}
		variant->vt = 0;
	}

	/// <summary>
	/// Clears p0, then copies p1 into it: a BSTR is duplicated, an interface gets AddRef, a
	/// by-reference variant is copied as it is. Arrays, records and unknown types give
	/// DISP_E_BADVARTYPE (0x80020008); no memory for the BSTR gives E_OUTOFMEMORY.
	/// </summary>
	internal static int VariantCopy(tagVARIANT* p0, tagVARIANT* p1)
	{
		if (p0 == p1)
		{
			return 0;
		}
		ushort vt = p1->vt;
		bool plain = (vt & 0x4000) != 0 || vt <= 7 || vt == 10 || vt == 11 || vt == 14 || (vt >= 16 && vt <= 23);
		if (!plain && vt != 8 && vt != 9 && vt != 13)
		{
			return unchecked((int)0x80020008);
		}
		ClearVariant(p0);
		*p0 = *p1;
		if (vt == 8 && p1->pointer != null)
		{
			p0->pointer = SysAllocStringByteLen(p1->pointer, SysStringByteLen((uint)p1->pointer));
			if (p0->pointer == null)
			{
				p0->vt = 0;
				return unchecked((int)0x8007000E);
			}
		}
		else if ((vt == 9 || vt == 13) && p1->pointer != null)
		{
			// IUnknown::AddRef, the second entry of the interface's table.
			((delegate* unmanaged[Stdcall]<void*, uint>)(*(void***)p1->pointer)[1])(p1->pointer);
		}
		return 0;
	}
}
