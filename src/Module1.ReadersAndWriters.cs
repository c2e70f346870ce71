/*
 * Low-level helpers that work on raw struct memory: every method reads and writes fields at fixed
 * byte offsets, and stored pointers are read and written as 32-bit ints. The helpers cover
 * copy-assignment of search and index records, a growable array of 16-bit units, reader progress
 * arithmetic, and little-endian writers that feed single bytes to hqw. They also refill an input
 * stream buffer from a dtsInputStreamReader, apply growth policies for character buffers, convert
 * between UTF-32 and UTF-16, check UTF-8 sequences, and compare file dates and C strings. CReader
 * keeps a total at +40 and a remaining count at +44, and CCharWriteBuffer keeps a high-water
 * length at +40 and a write position at +48.
 */
using ATL;
using std;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

internal partial class Module1
{
	/// <summary>
	/// Copies three strings and the int at offset 108. Each DStringAssignChars call takes the text pointer at +32
	/// and the length at +24 of the source string.
	/// </summary>
	internal unsafe static CXmlSearchResultsItem* hjz(CXmlSearchResultsItem* self, CXmlSearchResultsItem* other)
	{
		// The three strings sit 36 bytes apart, at offsets 0, 36 and 72, so each DString occupies
		// 36 bytes here.
		DStringAssignChars((DString*)self, *(sbyte**)((nint)other + 32), *(int*)((nint)other + 24));
		*(int*)((nint)self + 108) = *(int*)((nint)other + 108);
		DStringAssignChars((DString*)((nint)self + 36), *(sbyte**)((nint)other + 36 + 32), *(int*)((nint)other + 36 + 24));
		DStringAssignChars((DString*)((nint)self + 72), *(sbyte**)((nint)other + 72 + 32), *(int*)((nint)other + 72 + 24));
		return self;
	}

	/// <summary>
	/// Assignment form of hkc that returns self so calls can be chained.
	/// </summary>
	internal unsafe static CIndexLibrary* hkb(CIndexLibrary* self, CIndexLibrary* other)
	{
		hkc(self, other);
		return self;
	}

	/// <summary>
	/// Copies the ls base part, then the DString at +408 and the string at +372, which is copied
	/// from its character pointer and length.
	/// </summary>
	internal unsafe static void hkc(CIndexLibrary* self, CIndexLibrary* other)
	{
		// Skips the base copy on self-assignment; the bool returned by hku is ignored here.
		if ((nint)self != (nint)other)
		{
			hku((ls*)self, (ls*)other);
		}
		AssignFrom((DString*)((nint)self + 408), (DString*)((nint)other + 408));
		DStringAssignChars((DString*)((nint)self + 372), *(sbyte**)((nint)other + 372 + 32), *(int*)((nint)other + 372 + 24));
	}

	/// <summary>
	/// Releases the array's storage through hkk.
	/// </summary>
	internal unsafe static void hkd(uj* self)
	{
		hkk(self);
	}

	/// <summary>
	/// Assignment form of hku; the success flag is dropped and self is returned.
	/// </summary>
	internal unsafe static ls* hkg(ls* self, ls* other)
	{
		if ((nint)self != (nint)other)
		{
			hku(self, other);
		}
		return self;
	}

	/// <summary>
	/// Bounds-checked element access: the buffer pointer is at +0, the count at +4, and elements
	/// are 2 bytes wide. For index 3 with a buffer at 1000, it returns 1006.
	/// </summary>
	internal unsafe static ushort* hkj(uj* self, int nIndex)
	{
		if (nIndex >= 0 && nIndex < *(int*)((nint)self + 4))
		{
			return (ushort*)(nIndex * 2 + *(int*)self);
		}
		// Out-of-range indexes, including negative ones, raise an HRESULT error; the null return
		// is reached only if ThrowHResult returns.
		ThrowHResult(-2147483637);
		return null;
	}

	/// <summary>
	/// Frees the buffer only when it is non-null, then zeroes the pointer, the count (+4) and the
	/// capacity (+8), leaving the array empty and reusable.
	/// </summary>
	internal unsafe static void hkk(uj* self)
	{
		uint buffer = *(uint*)self;
		if (buffer != 0)
		{
			free((void*)buffer);
			*(int*)self = 0;
		}
		*(int*)((nint)self + 4) = 0;
		*(int*)((nint)self + 8) = 0;
	}

	/// <summary>
	/// Returns the element count stored at +4.
	/// </summary>
	internal unsafe static int hkl(uj* self)
	{
		return *(int*)((nint)self + 4);
	}

	/// <summary>
	/// Initializes an empty array: null buffer, zero count and zero capacity.
	/// </summary>
	internal unsafe static uj* hkm(uj* self)
	{
		*(int*)self = 0;
		*(int*)((nint)self + 4) = 0;
		*(int*)((nint)self + 8) = 0;
		return self;
	}

	internal unsafe static kz* hks(kz* _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Deep-copies an ls: an optional header entry at +12, then count entries of 160 bytes each
	/// from the array whose pointer sits at +8. Returns false only when storage cannot be reserved.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool hku(ls* self, ls* other)
	{
		bool result = default(bool);
		if ((nint)self == (nint)other)
		{
			result = true;
		}
		else
		{
			// The flag at +172 marks that the source holds a header entry; it is copied and the
			// flag is set on the target, but a target that already has the flag keeps it even when
			// the source lacks one.
			if (*(int*)((nint)other + 172) != 0)
			{
				esq((IndexLibraryEntry*)((nint)self + 12), (IndexLibraryEntry*)((nint)other + 12));
				*(int*)((nint)self + 172) = 1;
			}
			// eob runs before the reserve, so on a reserve failure the target has already been
			// changed.
			eob(self);
			// Reserves room for one more than the source count; with 3 entries it asks for 4.
			if (!esk(self, *(int*)((nint)other + 4) + 1))
			{
				result = false;
			}
			else
			{
				if (0 < *(int*)((nint)other + 4))
				{
					ls* sourceItems = (ls*)((nint)other + 8);
					ls* targetItems = (ls*)((nint)self + 8);
					// The byte offset advances by 160 per entry, so entries 0, 1 and 2 sit at 0,
					// 160 and 320 from each array's base.
					int offset = 0;
					int index = default(int);
					do
					{
						esq((IndexLibraryEntry*)(offset + *(int*)targetItems), (IndexLibraryEntry*)(offset + *(int*)sourceItems));
						index++;
						offset = offset + 160;
					}
					while (index < *(int*)((nint)other + 4));
				}
				*(int*)((nint)self + 4) = *(int*)((nint)other + 4);
				result = true;
			}
		}
		return result;
	}

	/// <summary>
	/// Assignment operator that copies nothing and only returns self.
	/// </summary>
	[SpecialName]
	internal unsafe static kz* hky(kz* self, kz* other)
	{
		return self;
	}

	/// <summary>
	/// Counts 4-byte units up to a zero terminator, for example 3 for the units A, B, C, 0. An
	/// empty string returns 0.
	/// </summary>
	internal unsafe static int hlc(uint* str)
	{
		int length = 0;
		if (*(int*)str != 0)
		{
			do
			{
				str = (uint*)((nint)str + 4);
				length++;
			}
			while (*(int*)str != 0);
		}
		return length;
	}

	/// <summary>
	/// Moves cch 4-byte units; memmove allows the ranges to overlap.
	/// </summary>
	internal unsafe static void hld(uint* dest, uint* source, int cch)
	{
		memmove(dest, source, (uint)(cch << 2));
	}

	internal unsafe static kw* hle(kw* _Val)
	{
		return _Val;
	}

	/// <summary>
	/// Copies the 32-bit pointer value from source into _Obj.
	/// </summary>
	internal unsafe static void hlf(sbyte** _Obj, sbyte** source)
	{
		*(int*)_Obj = *(int*)source;
	}

	internal unsafe static void hlg(kw._Bxty* buffer)
	{
	}

	internal unsafe static void hlh(kw* self)
	{
	}

	internal unsafe static void hli(jm* self, jm* _Right)
	{
	}

	internal unsafe static void hlk(sbyte* _Left, sbyte* _Right)
	{
		*_Left = *_Right;
	}

	internal unsafe static sbyte** hll(sbyte** _Arg)
	{
		return _Arg;
	}

	internal unsafe static void hlm(sbyte** _Obj)
	{
	}

	/// <summary>
	/// Appends one character through hpe and returns self for chaining.
	/// </summary>
	internal unsafe static Char8String* hlr(Char8String* self, sbyte c)
	{
		hpe((acf*)self, c);
		return self;
	}

	/// <summary>
	/// Rescales a thumb value. If part or whole is zero, inputThumb is returned unchanged; if
	/// inputThumb is zero, the result is 0.
	/// </summary>
	internal static int calcThumb(long part, long whole, long inputThumb, long scale)
	{
		int result = default(int);
		if (whole != 0L && part != 0L)
		{
			if (inputThumb == 0L)
			{
				result = 0;
			}
			else
			{
				// Example: whole 200, scale 1000 and inputThumb 50 give whole2 = 4000, and
				// ScaleValue64 then gets part, 4000 and 1000. The product whole * scale can
				// overflow a long for very large inputs.
				long whole2 = whole * scale / inputThumb;
				result = ScaleValue64(part, whole2, (int)scale);
			}
		}
		else
		{
			result = (int)inputThumb;
		}
		return result;
	}

	/// <summary>
	/// Progress on a 0–1000 scale from the reader's length (+40) and remaining count (+44). If
	/// either is zero, the result is 1000.
	/// </summary>
	internal unsafe static int hlv(CReader* self)
	{
		int result = default(int);
		long length = *(int*)((nint)self + 40);
		long remaining = *(int*)((nint)self + 44);
		if (length != 0 && remaining != 0)
		{
			// Multiplying by 1000 and then dividing by 1000 leaves the length unchanged.
			long whole = length * 1000 / 1000;
			result = ScaleValue64(remaining, whole, 1000);
		}
		else
		{
			result = 1000;
		}
		return result;
	}

	internal unsafe static CReader* hlx(CReader* self, CReader* other)
	{
		hly(self, other);
		return self;
	}

	/// <summary>
	/// True only for line-feed (10) and carriage-return (13) bytes.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool hmm(sbyte ch)
	{
		bool result = default(bool);
		switch (ch)
		{
		default:
			result = false;
			break;
		case 10:
		case 13:
			result = true;
			break;
		}
		return result;
	}

	/// <summary>
	/// Zeroes both the length and the remaining count, so hlv will then report 1000 and hnc will
	/// report -1.
	/// </summary>
	internal unsafe static void hmu(CReader* self)
	{
		*(int*)((nint)self + 40) = 0;
		*(int*)((nint)self + 44) = 0;
	}

	/// <summary>
	/// Consumes one unit and returns its 1-based position. With a length of 10 and 5 remaining, the
	/// remaining count becomes 4 and the result is 6. Returns -1 once nothing remains.
	/// </summary>
	internal unsafe static int hnc(CReader* self)
	{
		int remaining = *(int*)((nint)self + 44);
		if (remaining > 0)
		{
			int newRemaining = remaining - 1;
			*(int*)((nint)self + 44) = newRemaining;
			return *(int*)((nint)self + 40) - newRemaining;
		}
		return -1;
	}

	/// <summary>
	/// Resets the length (+40), the field at +44 and the write position (+48) to zero.
	/// </summary>
	internal unsafe static void hnl(CCharWriteBuffer* self)
	{
		*(int*)((nint)self + 40) = 0;
		*(int*)((nint)self + 44) = 0;
		*(int*)((nint)self + 48) = 0;
	}

	/// <summary>
	/// Writes a 16-bit value little-endian, low byte first; 0x1234 is written as 0x34, then 0x12.
	/// </summary>
	internal unsafe static void hnn(CCharWriteBuffer* self, short s)
	{
		hqw(self, (sbyte)s);
		hqw(self, (sbyte)((ushort)s >> 8));
	}

	/// <summary>
	/// Writes a 32-bit value as four little-endian bytes, so 0x12345678 is written as 78 56 34 12.
	/// </summary>
	internal unsafe static void hno(CCharWriteBuffer* self, int s)
	{
		short low = (short)s;
		hqw(self, (sbyte)low);
		hqw(self, (sbyte)((ushort)low >> 8));
		short high = (short)((uint)s >> 16);
		hqw(self, (sbyte)high);
		hqw(self, (sbyte)((ushort)high >> 8));
	}

	/// <summary>
	/// Writes a UTF-16 string as 16-bit units followed by a zero unit. A null string writes only
	/// the terminator.
	/// </summary>
	internal unsafe static void hnr(CCharWriteBuffer* self, char* s, int nChars)
	{
		if (s == null)
		{
			hqt(self, 0);
		}
		else
		{
			// A negative nChars means the string is zero-terminated, so its length is found by
			// scanning; "ab" gives 2.
			if (nChars < 0)
			{
				char* end = s;
				if (*(short*)s != 0)
				{
					do
					{
						end = (char*)((nint)end + 2);
					}
					while (*(short*)end != 0);
				}
				// The byte distance is halved because each character is 2 bytes wide.
				nChars = (int)(((nint)end - (nint)s) >> 1);
			}
			int index = 0;
			if (0 < nChars)
			{
				do
				{
					hqt(self, *(ushort*)((nint)s + index * 2));
					index++;
				}
				while (index < nChars);
			}
			hqt(self, 0);
		}
	}

	/// <summary>
	/// Serializes a dz array as a 32-bit count followed by each element as a 32-bit value.
	/// </summary>
	internal unsafe static void hns(CCharWriteBuffer* self, dz* array)
	{
		hno(self, *(int*)((nint)array + 4));
		int index = 0;
		int count = *(int*)((nint)array + 4);
		if (0 < count)
		{
			while (true)
			{
				int value;
				// An index outside 0..count-1 reads the default value at +12 instead of the data
				// buffer.
				if (index >= 0 && index < count)
				{
					value = *(int*)(index * 4 + *(int*)((nint)array + 8));
				}
				else
				{
					value = *(int*)((nint)array + 12);
				}
				hno(self, value);
				index++;
				// The count is re-read on each pass, so the loop stops against the current count
				// rather than the one written at the start.
				count = *(int*)((nint)array + 4);
				if (index >= count)
				{
					break;
				}
			}
		}
	}

	/// <summary>
	/// Same format as the other overload: a count from +8, then each element fetched through epw.
	/// </summary>
	internal unsafe static void hns(CCharWriteBuffer* self, ol* array)
	{
		hno(self, *(int*)((nint)array + 8));
		int index = 0;
		if (0 < *(int*)((nint)array + 8))
		{
			do
			{
				int* item = epw((me*)array, index);
				hno(self, *item);
				index++;
			}
			while (index < *(int*)((nint)array + 8));
		}
	}

	internal unsafe static void logInputState(sbyte* label, CInputStreamBuffer* buffer)
	{
	}

	/// <summary>
	/// Refills the buffer from the stream at the saved file offset (+72). Returns true when it read
	/// at least one byte and false at end of data.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool hoc(CInputStreamBuffer* self)
	{
		// The byte at +49 is set when a refill reads nothing; after that, every call returns false
		// without touching the stream.
		if (*(byte*)((nint)self + 49) != 0)
		{
			return false;
		}
		*(int*)((nint)self + 44) = 0;
		if (0 <= *(int*)((nint)self + 28))
		{
			*(int*)((nint)self + 40) = 0;
		}
		*(long*)((nint)self + 56) = *(long*)((nint)self + 72);
		*(int*)((nint)self + 52) = 0;
		long streamLength = GetReaderLength((dtsInputStreamReader*)((nint)self + 80));
		if (*(long*)((nint)self + 72) >= streamLength)
		{
			return false;
		}
		long toRead = *(int*)((nint)self + 28);
		long length = GetReaderLength((dtsInputStreamReader*)((nint)self + 80));
		long position = *(long*)((nint)self + 72);
		// Near the end of the stream, the read size is clamped to the bytes left. For example,
		// position 10000, length 12000 and capacity 4096 give a read of 2000.
		if (position + toRead >= length)
		{
			long endPosition = GetReaderLength((dtsInputStreamReader*)((nint)self + 80));
			position = *(long*)((nint)self + 72);
			long available = endPosition - position;
			long bufferSize = *(int*)((nint)self + 28);
			long clamped;
			if (available < bufferSize)
			{
				clamped = available;
			}
			else
			{
				clamped = bufferSize;
			}
			toRead = (int)clamped;
		}
		// Nothing is read when the clamp leaves zero or less.
		if (toRead <= 0)
		{
			return false;
		}
		// Seeks to the saved offset, then reads into the buffer whose pointer is at +24.
		hxz((dtsInputStreamReader*)((nint)self + 80), position);
		int bytesRead = hya((dtsInputStreamReader*)((nint)self + 80), *(int*)((nint)self + 24), (int)toRead);
		int nonNegativeRead;
		// A negative result from the read is treated as zero bytes read.
		if (bytesRead >= 0)
		{
			nonNegativeRead = bytesRead;
		}
		else
		{
			nonNegativeRead = 0;
		}
		bytesRead = nonNegativeRead;
		int filledCount = bytesRead;
		int checkedCount;
		if (bytesRead >= 0)
		{
			checkedCount = filledCount;
		}
		else
		{
			checkedCount = 0;
		}
		filledCount = checkedCount;
		// The fill count is stored only when it fits within the capacity; otherwise +40 keeps its
		// cleared value.
		if (filledCount <= *(int*)((nint)self + 28))
		{
			*(int*)((nint)self + 40) = filledCount;
		}
		*(int*)((nint)self + 68) = hyh((dtsInputStreamReader*)((nint)self + 80), 1000);
		// +52 mirrors the fill count that was just stored.
		int filled = *(int*)((nint)self + 40);
		*(int*)((nint)self + 52) = filled;
		if (filled > 0)
		{
			// The next refill offset is the reader position after the read plus the bytes loaded.
			long filledLength = *(int*)((nint)self + 40);
			*(long*)((nint)self + 72) = GetReaderPosition((dtsInputStreamReader*)((nint)self + 80)) + filledLength;
			return true;
		}
		*(sbyte*)((nint)self + 49) = 1;
		return false;
	}

	internal unsafe static void hoe(CInputStreamBuffer* self)
	{
	}

	/// <summary>
	/// True when the field at +320 is non-zero or the DFile at +160 reports being open.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool hoj(CFileInputStream* self)
	{
		if (*(int*)((nint)self + 320) == 0 && DFileIsOpen((DFile*)((nint)self + 160)) == 0)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Reinterprets an untyped pointer as a CFileInputStream.
	/// </summary>
	internal unsafe static CFileInputStream* hon(void* pData)
	{
		return (CFileInputStream*)pData;
	}

	/// <summary>
	/// Stores a 64-bit position at byte offset 146; a null pData is ignored.
	/// </summary>
	internal unsafe static void hoo(void* pData, long where)
	{
		if (pData != null)
		{
			*(long*)((nint)pData + 146) = where;
		}
	}

	/// <summary>
	/// Int overload of hoo; the position is widened to 64 bits before it is stored at the same
	/// offset.
	/// </summary>
	internal unsafe static void hop(void* pData, int where)
	{
		if (pData != null)
		{
			long value = where;
			*(long*)((nint)pData + 146) = value;
		}
	}

	/// <summary>
	/// UTF-16 counterpart of hmm: true only for '\n' and '\r'.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool hor([MarshalAs(UnmanagedType.U2)] char ch)
	{
		bool result = default(bool);
		switch (ch)
		{
		default:
			result = false;
			break;
		case '\n':
		case '\r':
			result = true;
			break;
		}
		return result;
	}

	/// <summary>
	/// Reads the next character. A character pushed back by hqp is returned first and its flag is
	/// cleared.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U2)]
	internal unsafe static char hos(CLineReader* self)
	{
		if (*(byte*)((nint)self + 52) != 0)
		{
			*(sbyte*)((nint)self + 52) = 0;
			return (char)(*(ushort*)((nint)self + 54));
		}
		// The byte at +49 chooses hqq, which reads high byte first; otherwise the character comes
		// from ReadInt16 on the reader whose pointer is at +56.
		if (*(byte*)((nint)self + 49) != 0)
		{
			return (char)hqq((CReader*)(*(int*)((nint)self + 56)));
		}
		return (char)ReadInt16((CReader*)(*(int*)((nint)self + 56)));
	}

	/// <summary>
	/// Resizes self to other's length (+12) only when the lengths differ: hpj runs first, then hpi
	/// with other's length and -1.
	/// </summary>
	internal unsafe static void hpa(ace* self, ace* other)
	{
		if (*(int*)((nint)self + 12) != *(int*)((nint)other + 12))
		{
			hpj(self);
			hpi(self, *(int*)((nint)other + 12), -1);
		}
	}

	/// <summary>
	/// Takes the buffer from hpn and stores it at +8. The owned flag at +12 is 1 for a non-null
	/// buffer and 0 for null; hpp runs both before and after the hpn call.
	/// </summary>
	internal unsafe static CInputStreamBuffer* hpd(ach* self)
	{
		hpp(self);
		CInputStreamBuffer* buffer = hpn((acg*)self);
		hpp(self);
		*(int*)((nint)self + 8) = (int)buffer;
		int owned;
		if (buffer == null)
		{
			owned = 0;
		}
		else
		{
			owned = 1;
		}
		int value = owned;
		*(sbyte*)((nint)self + 12) = (sbyte)value;
		return buffer;
	}

	/// <summary>
	/// Current length stored at +4.
	/// </summary>
	internal unsafe static int hpf(acf* self)
	{
		return *(int*)((nint)self + 4);
	}

	/// <summary>
	/// Character data pointer stored at +0.
	/// </summary>
	internal unsafe static sbyte* hpg(acf* self)
	{
		return (sbyte*)(*(int*)self);
	}

	/// <summary>
	/// Grows capacity only when it does not exceed newLen, which leaves room for a terminator. With
	/// a capacity of 0, the new capacity is exactly newLen.
	/// </summary>
	internal unsafe static void hpl(acf* self, int newLen)
	{
		int capacity = *(int*)((nint)self + 8);
		if (capacity <= newLen)
		{
			int newCapacity = newLen;
			if (capacity > 0)
			{
				// The new capacity is the larger of twice the old capacity and newLen. For
				// example, a capacity of 300 and newLen 310 give 600.
				int doubled = capacity * 2;
				int larger;
				if (newLen < doubled)
				{
					larger = doubled;
				}
				else
				{
					larger = newLen;
				}
				newCapacity = larger;
				// Sizes above 512 are rounded up to 1024, 2048 or 4096, and sizes of 4096 or more
				// stay as they are. For example, 600 becomes 1024 and 3000 becomes 4096.
				if (newCapacity > 512)
				{
					if (newCapacity < 1024)
					{
						newCapacity = 1024;
					}
					else if (newCapacity < 2048)
					{
						newCapacity = 2048;
					}
					else
					{
						int rounded;
						if (newCapacity >= 4096)
						{
							rounded = newCapacity;
						}
						else
						{
							rounded = 4096;
						}
						newCapacity = rounded;
					}
				}
			}
			*(int*)((nint)self + 8) = newCapacity;
			// Requests newCapacity + 1 bytes for the terminator and copies the current length + 1.
			fkw((AllocByteBuffer*)((nint)self + 12), newCapacity + 1, *(int*)((nint)self + 4) + 1);
			// hpq runs after the reallocation, once the new storage is in place.
			hpq(self);
		}
	}

	/// <summary>
	/// Like hpd, but stores a buffer supplied by the caller: hpp runs first, then the pointer goes
	/// to +8 and the owned flag to +12, which is 1 only when p is non-null.
	/// </summary>
	internal unsafe static CInputStreamBuffer* hpo(ach* self, CInputStreamBuffer* p)
	{
		hpp(self);
		*(int*)((nint)self + 8) = (int)p;
		int owned;
		if (p == null)
		{
			owned = 0;
		}
		else
		{
			owned = 1;
		}
		int value = owned;
		*(sbyte*)((nint)self + 12) = (sbyte)value;
		return p;
	}

	/// <summary>
	/// Resizes the byte buffer at +80 through fpw, then copies its fields at +92 and +88 into +12
	/// and +4 so the cached values match the buffer.
	/// </summary>
	internal unsafe static void hps(ace* self, int len)
	{
		fpw((AllocByteBuffer*)((nint)self + 80), len, true);
		*(int*)((nint)self + 12) = *(int*)((nint)self + 92);
		*(int*)((nint)self + 4) = *(int*)((nint)self + 88);
	}

	/// <summary>
	/// Refreshes the same cached fields as hps without resizing.
	/// </summary>
	internal unsafe static void hpx(ace* self)
	{
		*(int*)((nint)self + 12) = *(int*)((nint)self + 92);
		*(int*)((nint)self + 4) = *(int*)((nint)self + 88);
	}

	/// <summary>
	/// Same test as hoj: true when +320 is non-zero or the DFile is open.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool hqb(CFileInputStream* self)
	{
		bool result = default(bool);
		if (*(int*)((nint)self + 320) == 0 && DFileIsOpen((DFile*)((nint)self + 160)) == 0)
		{
			result = false;
		}
		else
		{
			result = true;
		}
		return result;
	}

	/// <summary>
	/// Moves the write position; negative positions clamp to 0, the 64-bit value is narrowed to
	/// int, and +44 is reset.
	/// </summary>
	internal unsafe static void hqc(CCharWriteBuffer* self, long pos)
	{
		if (pos < 0)
		{
			pos = 0L;
		}
		*(int*)((nint)self + 48) = (int)pos;
		*(int*)((nint)self + 44) = 0;
	}

	/// <summary>
	/// Int overload of hqc with the same clamp to 0 and reset of +44.
	/// </summary>
	internal unsafe static void hqd(CCharWriteBuffer* self, int pos)
	{
		int clamped = default(int);
		if (pos >= 0)
		{
			clamped = pos;
		}
		else
		{
			clamped = 0;
		}
		pos = clamped;
		*(int*)((nint)self + 48) = pos;
		*(int*)((nint)self + 44) = 0;
	}

	/// <summary>
	/// Current write position, widened to long.
	/// </summary>
	internal unsafe static long hqe(CCharWriteBuffer* self)
	{
		return *(int*)((nint)self + 48);
	}

	/// <summary>
	/// Logical size is the larger of the high-water length (+40) and the position (+48). After a
	/// seek past the end, the position gives the size.
	/// </summary>
	internal unsafe static long hqf(CCharWriteBuffer* self)
	{
		int length = default(int);
		int result = default(int);
		int position = *(int*)((nint)self + 48);
		length = *(int*)((nint)self + 40);
		int larger;
		if (length <= position)
		{
			larger = position;
		}
		else
		{
			larger = length;
		}
		result = larger;
		return result;
	}

	/// <summary>
	/// Allocator pointer stored at +4.
	/// </summary>
	internal unsafe static IAllocator* hqh(ByteBufferAllocator* self)
	{
		return (IAllocator*)(*(int*)((nint)self + 4));
	}

	/// <summary>
	/// Allocator pointer stored at +4 of the byte buffer.
	/// </summary>
	internal unsafe static IAllocator* hqi(AllocByteBuffer* self)
	{
		return (IAllocator*)(*(int*)((nint)self + 4));
	}

	/// <summary>
	/// Moves cch bytes; the ranges may overlap.
	/// </summary>
	internal unsafe static void hqj(sbyte* dest, sbyte* source, int cch)
	{
		memmove(dest, source, (uint)cch);
	}

	/// <summary>
	/// Counts bytes up to the zero terminator; an empty string returns 0.
	/// </summary>
	internal unsafe static int hqk(sbyte* str)
	{
		int length = 0;
		if (*str != 0)
		{
			do
			{
				str = (sbyte*)((nint)str + 1);
				length++;
			}
			while (*str != 0);
		}
		return length;
	}

	/// <summary>
	/// Stores one character and sets the flag that makes the next hos call return it.
	/// </summary>
	internal unsafe static void hqp(CLineReader* self, [MarshalAs(UnmanagedType.U2)] char ch)
	{
		*(char*)((nint)self + 54) = ch;
		*(sbyte*)((nint)self + 52) = 1;
	}

	/// <summary>
	/// Reads two bytes, high byte first. For example, 0x12 then 0x34 give 0x1234.
	/// </summary>
	internal unsafe static short hqq(CReader* self)
	{
		byte high = (byte)eyi(self);
		byte low = (byte)eyi(self);
		return (short)(low | (high << 8));
	}

	/// <summary>
	/// Unsigned view of hqq's result.
	/// </summary>
	internal unsafe static ushort hqr(CReader* self)
	{
		return (ushort)hqq(self);
	}

	/// <summary>
	/// Difference of two longs truncated to int; in the unchecked context, results outside the int
	/// range wrap instead of throwing.
	/// </summary>
	internal static int Diff64(long first, long second)
	{
		return unchecked((int)(first - second));
	}

	/// <summary>
	/// Zeroes every field, including two 512-byte text areas at +32 and +548, each followed by an
	/// int, and then runs dzl.
	/// </summary>
	internal unsafe static DFileException* dzg(DFileException* self)
	{
		*(long*)self = 0L;
		*(long*)((nint)self + 8) = 0L;
		*(int*)((nint)self + 16) = 0;
		*(sbyte*)((nint)self + 20) = 0;
		*(long*)((nint)self + 24) = 0L;
		*(sbyte*)((nint)self + 32) = 0;
		*(int*)((nint)self + 32 + 512) = 0;
		*(sbyte*)((nint)self + 548) = 0;
		*(int*)((nint)self + 548 + 512) = 0;
		dzl(self);
		return self;
	}

	/// <summary>
	/// Writes v as four little-endian bytes through hno.
	/// </summary>
	internal unsafe static void hqs(CCharWriteBuffer* self, int v)
	{
		hno(self, v);
	}

	/// <summary>
	/// Writes a 16-bit unit low byte first, the same way hnn does.
	/// </summary>
	internal unsafe static void hqt(CCharWriteBuffer* self, ushort v)
	{
		short value = (short)v;
		hqw(self, (sbyte)value);
		hqw(self, (sbyte)((ushort)value >> 8));
	}

	/// <summary>
	/// Returns second when it is greater than or equal to first, so ties return second.
	/// </summary>
	internal static int Max(int first, int second)
	{
		int result = default(int);
		switch (second.CompareTo(first))
		{
		case 0:
		case 1:
			result = second;
			break;
		default:
			result = first;
			break;
		}
		return result;
	}

	/// <summary>
	/// Grows the buffer for bytes more data. Up to 1 MiB (1048576) the target is the larger of
	/// twice the position and position + bytes + 2; for example, position 1000 and 50 bytes give
	/// 2000. Beyond that, the buffer grows by a quarter plus the request, so position 2,000,000 and
	/// 100 bytes give 2,500,100.
	/// </summary>
	internal unsafe static void hqu(CCharWriteBuffer* self, int bytes)
	{
		int position = *(int*)((nint)self + 48);
		int newSize = default(int);
		int grown;
		if (position <= 1048576 && bytes <= 1048576)
		{
			int doubled = position << 1;
			int needed = bytes + position + 2;
			int larger;
			if (needed <= doubled)
			{
				larger = doubled;
			}
			else
			{
				larger = needed;
			}
			grown = larger;
		}
		else
		{
			grown = position / 4 + position + bytes;
		}
		newSize = grown;
		hrf((CCharBufferBase*)self, newSize);
	}

	/// <summary>
	/// Raises the high-water length to the write position if writing went past it; the length never
	/// shrinks here.
	/// </summary>
	internal unsafe static void hqv(CCharWriteBuffer* self)
	{
		int position = *(int*)((nint)self + 48);
		if (position > *(int*)((nint)self + 40))
		{
			*(int*)((nint)self + 40) = position;
		}
	}

	/// <summary>
	/// Returns the smaller value, or second on a tie, narrowed to int.
	/// </summary>
	internal static int MinP64(long first, long second)
	{
		long result = default(long);
		switch (first.CompareTo(second))
		{
		case 0:
		case 1:
			result = second;
			break;
		default:
			result = first;
			break;
		}
		return (int)result;
	}

	/// <summary>
	/// Initializes to 0.0 with all three flags at +8, +9 and +10 cleared.
	/// </summary>
	internal unsafe static XDouble* hqy(XDouble* self)
	{
		*(double*)self = 0.0;
		*(sbyte*)((nint)self + 8) = 0;
		*(sbyte*)((nint)self + 9) = 0;
		*(sbyte*)((nint)self + 10) = 0;
		return self;
	}

	/// <summary>
	/// Stores a value and marks it as set (+8), clearing the flags at +9 and +10.
	/// </summary>
	internal unsafe static void hqz(XDouble* self, double v)
	{
		*(double*)self = v;
		*(sbyte*)((nint)self + 8) = 1;
		*(sbyte*)((nint)self + 9) = 0;
		*(sbyte*)((nint)self + 10) = 0;
	}

	/// <summary>
	/// Sets the flag at +10 with a zero value; +9 is cleared and +8 is left as it was.
	/// </summary>
	internal unsafe static void hra(XDouble* self)
	{
		*(sbyte*)((nint)self + 9) = 0;
		*(double*)self = 0.0;
		*(sbyte*)((nint)self + 10) = 1;
	}

	/// <summary>
	/// Sets the flag at +9 with a zero value; +10 is cleared and +8 is left as it was.
	/// </summary>
	internal unsafe static void hrb(XDouble* self)
	{
		*(sbyte*)((nint)self + 9) = 1;
		*(double*)self = 0.0;
		*(sbyte*)((nint)self + 10) = 0;
	}

	/// <summary>
	/// Clears the value and all three flags, as hqy does, but returns nothing.
	/// </summary>
	internal unsafe static void hrc(XDouble* self)
	{
		*(double*)self = 0.0;
		*(sbyte*)((nint)self + 8) = 0;
		*(sbyte*)((nint)self + 9) = 0;
		*(sbyte*)((nint)self + 10) = 0;
	}

	/// <summary>
	/// Units consumed so far, taken as length minus remaining; with 10 and 4 the result is 6.
	/// </summary>
	internal unsafe static int hrd(CReader* self)
	{
		return *(int*)((nint)self + 40) - *(int*)((nint)self + 44);
	}

	/// <summary>
	/// Buffer pointer stored at +24.
	/// </summary>
	internal unsafe static sbyte* hrg(CCharBufferBase* self)
	{
		return (sbyte*)(*(int*)((nint)self + 24));
	}

	/// <summary>
	/// Returns true only when the flag at +20 is set, p points inside [start, start + length) of
	/// the buffer, and currentLen + toAppendLen reaches that length. This detects appending from
	/// the buffer's own memory when the result would not fit.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool hrh(CCharBufferBase* self, int currentLen, sbyte* p, int toAppendLen)
	{
		byte inRange;
		sbyte* bufferStart;
		int bufferLength;
		byte result;
		if (*(byte*)((nint)self + 4 + 16) == 0)
		{
			result = 0;
		}
		else
		{
			bufferLength = *(int*)((nint)self + 4 + 8);
			bufferStart = (sbyte*)(*(int*)((nint)self + 4 + 12));
			if ((nuint)(nint)p >= (nuint)(nint)bufferStart && (nuint)(nint)p < (nuint)((nint)bufferStart + bufferLength) && currentLen + toAppendLen >= bufferLength)
			{
				inRange = 1;
			}
			else
			{
				inRange = 0;
			}
			result = inRange;
		}
		return result != 0;
	}

	/// <summary>
	/// Converts UTF-32 to UTF-16 and writes the advanced source and target pointers back to the
	/// caller, so a call stopped by a full target can resume. Empty input returns conversionOK with
	/// nothing written.
	/// </summary>
	internal unsafe static ConversionResult ConvertUTF32toUTF16(uint** sourceStart, uint* sourceEnd, ushort** targetStart, ushort* targetEnd, ConversionFlags flags)
	{
		ushort* target;
		ushort* targetNext;
		uint* source;
		ConversionResult result = ConversionResult.conversionOK;
		source = (uint*)(*(int*)sourceStart);
		target = (ushort*)(*(int*)targetStart);
		if ((ulong)(nint)source < (ulong)(nint)sourceEnd)
		{
			// targetNext stays one unit ahead of target, so a surrogate pair is written only when
			// two slots are free.
			targetNext = (ushort*)((nint)target + 2);
			while (true)
			{
				if ((ulong)(nint)target >= (ulong)(nint)targetEnd)
				{
					result = ConversionResult.targetExhausted;
					break;
				}
				uint ch = (uint)(*(int*)source);
				source = (uint*)((nint)source + 4);
				if (ch <= 65535)
				{
					// Code points in the surrogate range 0xD800–0xDFFF: strict mode backs up and
					// reports sourceIllegal, while lenient mode writes U+FFFD.
					if (ch - 55296 <= 2047)
					{
						if (flags == ConversionFlags.strictConversion)
						{
							source = (uint*)((nint)source - 4);
							result = ConversionResult.sourceIllegal;
							break;
						}
						*(short*)target = unchecked((short)65533);
						target = (ushort*)((nint)target + 2);
						targetNext = (ushort*)((nint)targetNext + 2);
					}
					else
					{
						*(short*)target = (short)ch;
						target = (ushort*)((nint)target + 2);
						targetNext = (ushort*)((nint)targetNext + 2);
					}
				}
				else if (ch > 1114111)
				{
					if (flags == ConversionFlags.strictConversion)
					{
						result = ConversionResult.sourceIllegal;
					}
					else
					{
						*(short*)target = unchecked((short)65533);
						target = (ushort*)((nint)target + 2);
						targetNext = (ushort*)((nint)targetNext + 2);
					}
				}
				else
				{
					// With no room for both halves of a pair, the source is backed up so the code
					// point is retried on the next call.
					if ((ulong)(nint)targetNext >= (ulong)(nint)targetEnd)
					{
						source = (uint*)((nint)source - 4);
						result = ConversionResult.targetExhausted;
						break;
					}
					// Example: U+1F600 minus 0x10000 is 0xF600. Shifting right by 10 gives 61, and
					// 0xD800 + 61 is 0xD83D; the low 10 bits are 512, and 0xDC00 + 512 is 0xDE00.
					ch -= 65536;
					*(short*)target = (short)((int)(ch >> 10) + 55296);
					target = (ushort*)((nint)target + 2);
					targetNext = (ushort*)((nint)targetNext + 2);
					*(short*)target = (short)((int)(ch & 1023) + 56320);
					target = (ushort*)((nint)target + 2);
					targetNext = (ushort*)((nint)targetNext + 2);
				}
				if ((ulong)(nint)source >= (ulong)(nint)sourceEnd)
				{
					break;
				}
			}
		}
		*(int*)sourceStart = (int)source;
		*(int*)targetStart = (int)target;
		return result;
	}

	/// <summary>
	/// Converts UTF-16 to UTF-32 and writes the advanced pointers back. Errors leave the source at
	/// the unit that caused them, so the caller can retry or report it.
	/// </summary>
	internal unsafe static ConversionResult ConvertUTF16toUTF32(ushort** sourceStart, ushort* sourceEnd, uint** targetStart, uint* targetEnd, ConversionFlags flags)
	{
		ConversionResult result = ConversionResult.conversionOK;
		ushort* source = (ushort*)(*(int*)sourceStart);
		uint* target = (uint*)(*(int*)targetStart);
		if ((ulong)(nint)source < (ulong)(nint)sourceEnd)
		{
			while (true)
			{
				ushort* previous = source;
				uint ch = *source;
				source = (ushort*)((nint)source + 2);
				if (ch - 55296 <= 1023)
				{
					// A high surrogate as the last unit reports sourceExhausted, and the source
					// backs up so the pair can complete when more input arrives.
					if ((ulong)(nint)source >= (ulong)(nint)sourceEnd)
					{
						source = (ushort*)((nint)source - 2);
						result = ConversionResult.sourceExhausted;
						break;
					}
					uint ch2 = *source;
					if (ch2 - 56320 <= 1023)
					{
						// Subtracting 55287 (0xD800 - 9) folds in the +0x10000 - 0xDC00 offset.
						// For example, 0xD83D 0xDE00 gives 70 * 1024 + 56832 = 128512, which is
						// 0x1F600.
						ch = (ch - 55287) * 1024 + ch2;
						source = (ushort*)((nint)source + 2);
					}
					else
					{
						// In lenient mode, a high surrogate not followed by a low one is passed
						// through unchanged as its own value.
						if (flags == ConversionFlags.strictConversion)
						{
							source = (ushort*)((nint)source - 2);
							result = ConversionResult.sourceIllegal;
							break;
						}
					}
				}
				else if (flags == ConversionFlags.strictConversion && ch >= 56320 && ch <= 57343)
				{
					source = (ushort*)((nint)source - 2);
					result = ConversionResult.sourceIllegal;
					break;
				}
				// When the target is full, the source is reset to previous so the whole unit or
				// pair is read again.
				if ((ulong)(nint)target >= (ulong)(nint)targetEnd)
				{
					source = previous;
					result = ConversionResult.targetExhausted;
					break;
				}
				*(int*)target = (int)ch;
				target = (uint*)((nint)target + 4);
				if ((ulong)(nint)source >= (ulong)(nint)sourceEnd)
				{
					break;
				}
			}
		}
		*(int*)sourceStart = (int)source;
		*(int*)targetStart = (int)target;
		return result;
	}

	/// <summary>
	/// Checks whether length bytes form one well-formed UTF-8 sequence and returns 1 or 0. Lengths
	/// outside 1–4 fail. Trailing bytes are checked from the last one backwards.
	/// </summary>
	internal unsafe static byte hrk(byte* source, int length)
	{
		byte* ptr = (byte*)((nint)source + length);
		if (length < 1 || length > 4)
		{
			return 0;
		}
		if (length == 4)
		{
			ptr = (byte*)((nint)ptr - 1);
			byte fourth = *ptr;
			// Continuation bytes must be in 0x80–0xBF.
			if (fourth < 128 || fourth > 191)
			{
				return 0;
			}
		}
		if (length >= 3)
		{
			ptr = (byte*)((nint)ptr - 1);
			byte third = *ptr;
			if (third < 128 || third > 191)
			{
				return 0;
			}
		}
		if (length >= 2)
		{
			byte second = *(byte*)((nint)ptr - 1);
			if (second > 191)
			{
				return 0;
			}
			// Lead-specific limits on the second byte: after 0xE0 it must be at least 0xA0,
			// excluding overlong forms; after 0xED it must be at most 0x9F, excluding surrogates;
			// after 0xF0 it must be at least 0x90; after 0xF4 it must be at most 0x8F, keeping the
			// result at or below U+10FFFF.
			switch (*source)
			{
			case 224:
				if (second < 160)
				{
					return 0;
				}
				break;
			case 237:
				if (second > 159)
				{
					return 0;
				}
				break;
			case 240:
				if (second < 144)
				{
					return 0;
				}
				break;
			case 244:
				if (second > 143)
				{
					return 0;
				}
				break;
			default:
				if (second < 128)
				{
					return 0;
				}
				break;
			}
		}
		byte lead = *source;
		// Leads 0x80–0xC1 fail, and so do leads above 0xF4. A 1-byte sequence passes for any lead
		// below 0x80 or in 0xC2–0xF4.
		if (lead >= 128 && lead < 194)
		{
			return 0;
		}
		byte valid;
		if (lead <= 244)
		{
			valid = 1;
		}
		else
		{
			valid = 0;
		}
		return valid;
	}

	/// <summary>
	/// Copies the whole spec as 1568 raw bytes.
	/// </summary>
	internal unsafe static dtsFileSpec* hro(dtsFileSpec* self, dtsFileSpec* other)
	{
		memmove(self, other, 1568u);
		return self;
	}

	/// <summary>
	/// Equality of all date and time parts: the year at +0 (16-bit), month +2, day +3, hour +4,
	/// minute +5 and second +6.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool hrp(dtsFileDate* self, dtsFileDate* other)
	{
		int value;
		if (*(sbyte*)((nint)self + 3) == *(sbyte*)((nint)other + 3) && *(sbyte*)((nint)self + 2) == *(sbyte*)((nint)other + 2) && *(ushort*)self == *(ushort*)other && *(sbyte*)((nint)self + 4) == *(sbyte*)((nint)other + 4) && *(sbyte*)((nint)self + 5) == *(sbyte*)((nint)other + 5) && *(sbyte*)((nint)self + 6) == *(sbyte*)((nint)other + 6))
		{
			value = 1;
		}
		else
		{
			value = 0;
		}
		return (byte)value != 0;
	}

	/// <summary>
	/// Inequality, defined as the negation of hrp.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool hrq(dtsFileDate* self, dtsFileDate* other)
	{
		return (byte)((!hrp(self, other)) ? 1 : 0) != 0;
	}

	/// <summary>
	/// True when self is strictly later. Parts are compared from year down to second, and the first
	/// differing part decides; equal dates return false.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool hrr(dtsFileDate* self, dtsFileDate* other)
	{
		ushort leftYear = *(ushort*)self;
		ushort rightYear = *(ushort*)other;
		if (leftYear != rightYear)
		{
			return (byte)((uint)leftYear > (uint)rightYear ? 1 : 0) != 0;
		}
		sbyte leftMonth = *(sbyte*)((nint)self + 2);
		sbyte rightMonth = *(sbyte*)((nint)other + 2);
		if (leftMonth != rightMonth)
		{
			return (byte)((leftMonth > rightMonth) ? 1 : 0) != 0;
		}
		sbyte leftDay = *(sbyte*)((nint)self + 3);
		sbyte rightDay = *(sbyte*)((nint)other + 3);
		if (leftDay != rightDay)
		{
			return (byte)((leftDay > rightDay) ? 1 : 0) != 0;
		}
		sbyte leftHour = *(sbyte*)((nint)self + 4);
		sbyte rightHour = *(sbyte*)((nint)other + 4);
		if (leftHour != rightHour)
		{
			return (byte)((leftHour > rightHour) ? 1 : 0) != 0;
		}
		sbyte leftMinute = *(sbyte*)((nint)self + 5);
		sbyte rightMinute = *(sbyte*)((nint)other + 5);
		if (leftMinute != rightMinute)
		{
			return (byte)((leftMinute > rightMinute) ? 1 : 0) != 0;
		}
		sbyte leftSecond = *(sbyte*)((nint)self + 6);
		sbyte rightSecond = *(sbyte*)((nint)other + 6);
		if (leftSecond != rightSecond)
		{
			return (byte)((leftSecond > rightSecond) ? 1 : 0) != 0;
		}
		return false;
	}

	/// <summary>
	/// Copies 2768 bytes through CopySized.
	/// </summary>
	internal unsafe static dtsIndexJob* hru(dtsIndexJob* self, dtsIndexJob* other)
	{
		CopySized(self, other, 2768);
		return self;
	}

	/// <summary>
	/// Copies 3254 bytes through CopySized.
	/// </summary>
	internal unsafe static dtsSearchJob* hrx(dtsSearchJob* self, dtsSearchJob* other)
	{
		CopySized(self, other, 3254);
		return self;
	}

	/// <summary>
	/// C-string comparison returning -1, 0 or 1. Null sorts before non-null, and two nulls compare
	/// equal.
	/// </summary>
	internal unsafe static int hsa(sbyte* left, sbyte* right)
	{
		int result = 0;
		if (left != null)
		{
			if (right != null)
			{
				sbyte* rightChar = right;
				byte leftByte = *(byte*)left;
				byte rightByte = *(byte*)right;
				// Starts at -1, so any byte in left that is smaller than the matching byte in
				// right leaves the result at -1.
				result = -1;
				if (leftByte >= rightByte)
				{
					// The distance between the two strings lets one moving pointer read from both;
					// a shared zero byte means the strings are equal.
					nint distance = (nint)left - (nint)right;
					do
					{
						if (leftByte > rightByte)
						{
							result = 1;
							break;
						}
						if (leftByte == 0)
						{
							result = 0;
							break;
						}
						rightChar = (sbyte*)((nint)rightChar + 1);
						leftByte = *(byte*)(distance + (nint)rightChar);
						rightByte = *(byte*)rightChar;
					}
					while (leftByte >= rightByte);
				}
			}
			else
			{
				result = 1;
			}
		}
		else
		{
			int nullResult = 0;
			if (right != null)
			{
				// ~0 is -1, so a null left with a non-null right sorts first.
				nullResult = ~nullResult;
			}
			result = nullResult;
		}
		return result;
	}
}
