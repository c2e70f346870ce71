using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

// Zip headers, versions, tracked memory blocks, SBOM components, string tables, files and the
// CWriterToTemp holders of Module1.Zip to Module1.CrawlerOptionRecords and Module1.StreamRecords.
internal partial class Module1
{
	/// <summary>
	/// Constructs an empty local file header: its 50 bytes, up to where ZipCentralDirHeader adds
	/// its own fields, are zeroed.
	/// </summary>
	internal unsafe static void gbk(LocalFileHeader* a)
	{
		for (int i = 0; i < 50; i++)
		{
			((byte*)a)[i] = 0;
		}
	}

	/// <summary>
	/// Parses "major.minor.sub.build" (missing parts are 0); text that starts without a digit
	/// leaves the version cleared.
	/// </summary>
	internal unsafe static void gha(ProgramVersionNumber* a, sbyte* s)
	{
		int* parts = stackalloc int[4];
		int count = 0;
		while (s != null && count < 4 && *s >= '0' && *s <= '9')
		{
			int value = 0;
			while (*s >= '0' && *s <= '9')
			{
				value = value * 10 + (*s - '0');
				s++;
			}
			parts[count++] = value;
			if (*s != '.')
			{
				break;
			}
			s++;
		}
		if (count == 0)
		{
			ClearProgramVersion(a);
			return;
		}
		for (int i = count; i < 4; i++)
		{
			parts[i] = 0;
		}
		SetProgramVersion(a, parts[0], parts[1], parts[2], parts[3]);
	}

	/// <summary>
	/// Constructs the 56-byte block table (block pointers +0, list +20, counters +40..+48) empty.
	/// </summary>
	internal unsafe static MemAllocatorInternal.CAllocatedBlockTable* BlockTableConstruct(MemAllocatorInternal.CAllocatedBlockTable* a)
	{
		for (int i = 0; i < 56; i++)
		{
			((byte*)a)[i] = 0;
		}
		return a;
	}

	/// <summary>
	/// Allocates size bytes and records the block in the table (address given as an int) so that
	/// FreeAllocatedBlocks frees it; null when the memory cannot be had.
	/// </summary>
	internal unsafe static sbyte* BlockTableAllocate(int table, int size)
	{
		AllocatedBlockArray* blocks = (AllocatedBlockArray*)table;
		sbyte* block = (sbyte*)AllocateNoThrow((uint)size, null);
		if (block == null)
		{
			return null;
		}
		int count = *(int*)((byte*)blocks + 4);
		if (count >= *(int*)blocks)
		{
			int capacity = CalcReallocSize(*(int*)blocks, count + 1);
			sbyte** data = (sbyte**)@new((uint)capacity * 4u);
			if (count > 0)
			{
				memmove(data, *(void**)((byte*)blocks + 8), (uint)count * 4u);
			}
			BlockPtrArraySetData(blocks, capacity, data);
		}
		(*(sbyte***)((byte*)blocks + 8))[count] = block;
		*(int*)((byte*)blocks + 4) = count + 1;
		return block;
	}

	/// <summary>
	/// Makes a new component, numbered (+76) by its place in the builder's list (+104), which it
	/// joins.
	/// </summary>
	private unsafe static Component* NewSbomComponent(SBOM_Builder* builder)
	{
		pe* components = (pe*)((byte*)builder + 104);
		Component* component = ComponentInit((Component*)@new(100u));
		int count = *(int*)((byte*)components + 4);
		if (count >= *(int*)components)
		{
			int capacity = CalcReallocSize(*(int*)components, count + 1);
			Component** data = (Component**)@new((uint)capacity * 4u);
			if (count > 0)
			{
				memmove(data, *(void**)((byte*)components + 8), (uint)count * 4u);
			}
			ComponentArraySetData(components, capacity, data);
		}
		(*(Component***)((byte*)components + 8))[count] = component;
		*(int*)((byte*)components + 4) = count + 1;
		*(int*)((byte*)component + 76) = count;
		return component;
	}

	/// <summary>
	/// A new top-level component (no parent: +80 stays -1).
	/// </summary>
	internal unsafe static Component* gie(SBOM_Builder* builder)
	{
		return NewSbomComponent(builder);
	}

	/// <summary>
	/// A new component for the caller to link under a parent.
	/// </summary>
	internal unsafe static Component* gik(SBOM_Builder* builder)
	{
		return NewSbomComponent(builder);
	}

	/// <summary>
	/// Copies source's data into component: the version, the name and the other fields, but not
	/// the number (+76), the parent number (+80) or the links (+84, +88), which belong to the
	/// component's place in the builder. Text pointers are shared, as ComponentInit stores them.
	/// </summary>
	internal unsafe static void gig(SBOM_Builder* builder, Component* component, Component* source)
	{
		CopyProgramVersion((ProgramVersionNumber*)((byte*)component + 4), (ProgramVersionNumber*)((byte*)source + 4));
		for (int offset = 24; offset < 76; offset += 4)
		{
			*(int*)((byte*)component + offset) = *(int*)((byte*)source + offset);
		}
		*(int*)((byte*)component + 92) = *(int*)((byte*)source + 92);
		*(int*)((byte*)component + 96) = *(int*)((byte*)source + 96);
	}

	/// <summary>
	/// Makes table hold copies of other's strings (the table at +56 owns and frees them).
	/// </summary>
	internal unsafe static void hjs(DStringTable* table, DStringTable* other)
	{
		if (table == other)
		{
			return;
		}
		StringSegArray* strings = (StringSegArray*)((byte*)table + 56);
		StringArrayClear(strings);
		*((byte*)strings + 120) = 1;
		*((byte*)strings + 121) = 1;
		if (*(int*)((byte*)strings + 48) <= 0)
		{
			*(int*)((byte*)strings + 48) = 1024;
		}
		int count = StringTableCount(other);
		for (int i = 0; i < count; i++)
		{
			sbyte* s = eth(other, i);
			sbyte* copy = null;
			if (s != null)
			{
				int length = sstrlen(s);
				copy = (sbyte*)@new((uint)length + 1u);
				memmove(copy, s, (uint)length + 1u);
			}
			HashNodeSegArrayAppend((HashNodeSegArray*)strings, (CStringHashTable.HashNode**)&copy);
		}
	}

	/// <summary>
	/// True when the string's text equals other; an empty string equals a null other.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool hco(DString* a, sbyte* other)
	{
		sbyte* text = (sbyte*)*(int*)((byte*)a + 32);
		int length = *(int*)((byte*)a + 24);
		if (other == null || text == null)
		{
			return (other == null || *other == 0) && length == 0;
		}
		return sstrlen(other) == length && strncmp(text, other, (uint)length) == 0;
	}

	/// <summary>
	/// Makes room for newSize library entries, keeping the entries and filling the new slots with
	/// the default entry when the list asks for it (+172).
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool esk(ls* self, int newSize)
	{
		if (newSize <= *(int*)self)
		{
			return true;
		}
		int size = CalcReallocSize(*(int*)self, newSize);
		byte* items = AllocateBlock(size, 160, true, true);
		if (items == null)
		{
			return false;
		}
		int count = *(int*)((byte*)self + 4);
		byte* old = *(byte**)((byte*)self + 8);
		for (int i = 0; i < count; i++)
		{
			esq((IndexLibraryEntry*)(items + i * 160), (IndexLibraryEntry*)(old + i * 160));
		}
		esi(self, size, (IndexLibraryEntry*)items);
		esj(self);
		return true;
	}

	/// <summary>
	/// Gives the buffer aSize zeroed UTF-16 units; shouldDelete makes it own them.
	/// </summary>
	internal unsafe static void gsb(qd* self, int aSize, [MarshalAs(UnmanagedType.U1)] bool shouldDelete)
	{
		gsg(self);
		char* data = (char*)@new((uint)aSize * 2u);
		for (int i = 0; i < aSize; i++)
		{
			data[i] = '\0';
		}
		*(int*)self = aSize;
		*(char**)((byte*)self + 4) = data;
		*((byte*)self + 8) = shouldDelete ? (byte)1 : (byte)0;
	}

	/// <summary>
	/// Constructs the string with pStringMgr holding the nLength characters at pch.
	/// </summary>
	internal unsafe static ATL.WideCStringBase* AtlStringBaseInit(ATL.WideCStringBase* a, char* pch, int nLength, ATL.IAtlStringMgr* pStringMgr)
	{
		AtlStringBaseInit(a, pStringMgr);
		AtlStringSetChars(a, pch, nLength);
		return a;
	}

	/// <summary>
	/// Constructs the string from the zero-terminated psz, with the default string manager.
	/// </summary>
	internal unsafe static ATL.WideCString* AtlStringInit(ATL.WideCString* a, char* psz)
	{
		AtlStringBaseInit((ATL.WideCStringBase*)a, AtlGetStringMgr());
		AtlStringSetChars((ATL.WideCStringBase*)a, psz);
		return a;
	}

	/// <summary>
	/// InitializeCriticalSectionEx: the spin count and flags have no meaning for the stand-in
	/// critical section, which is set up as InitializeCriticalSection does; nonzero is success.
	/// </summary>
	internal unsafe static int ijs(_RTL_CRITICAL_SECTION* section, uint spinCount, uint flags)
	{
		InitializeCriticalSection(section);
		return 1;
	}

	/// <summary>
	/// The 64-bit form of strFormatNumI32: v in radix (lower-case digits) padded on the left with
	/// padChar to width characters; buf must hold width + 1 and at least 66 bytes. Radix 10 is
	/// signed, other radixes show the 64-bit pattern unsigned.
	/// </summary>
	internal unsafe static void strFormatNum64(long v, sbyte* buf, int width, int padChar, int radix)
	{
		if (radix < 2 || radix > 36)
		{
			radix = 10;
		}
		bool negative = radix == 10 && v < 0;
		ulong rest = negative ? (ulong)(-(v + 1)) + 1ul : (ulong)v;
		sbyte* digits = stackalloc sbyte[65];
		int nDigits = 0;
		do
		{
			uint d = (uint)(rest % (uint)radix);
			digits[nDigits++] = (sbyte)((d < 10) ? ('0' + d) : ('a' + d - 10));
			rest /= (uint)radix;
		}
		while (rest != 0);
		int len = nDigits + (negative ? 1 : 0);
		int pad = (width > len) ? width - len : 0;
		sbyte* p = buf;
		if (negative && padChar == '0')
		{
			*p++ = (sbyte)'-';
		}
		for (int i = 0; i < pad; i++)
		{
			*p++ = (sbyte)padChar;
		}
		if (negative && padChar != '0')
		{
			*p++ = (sbyte)'-';
		}
		while (nDigits > 0)
		{
			*p++ = digits[--nDigits];
		}
		*p = 0;
	}

	/// <summary>
	/// Status of the file: its last write time (UTC) as SYSTEMTIME fields at +0..+14 and its size
	/// at +16. False when the file does not exist.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool ida(char* lpszFileName, CFileStatus* rStatus)
	{
		_stat64 st;
		if (lpszFileName == null || _wstat64(lpszFileName, &st) != 0)
		{
			return false;
		}
		DateTime time = DateTimeOffset.FromUnixTimeSeconds(st.st_mtime).UtcDateTime;
		ushort* fields = (ushort*)rStatus;
		fields[0] = (ushort)time.Year;
		fields[1] = (ushort)time.Month;
		fields[2] = (ushort)time.DayOfWeek;
		fields[3] = (ushort)time.Day;
		fields[4] = (ushort)time.Hour;
		fields[5] = (ushort)time.Minute;
		fields[6] = (ushort)time.Second;
		fields[7] = 0;
		*(long*)((byte*)rStatus + 16) = st.st_size;
		return true;
	}

	/// <summary>
	/// Opens the file (UTF-16 name) with the access bits of mode (as DFileSetAccess reads them); 0
	/// on success, -1 with the error at +40 otherwise.
	/// </summary>
	internal unsafe static int dwo(DFile* a, char* filename, int mode)
	{
		DFileClose(a);
		DStringAssignWide((DString*)((byte*)a + 120), filename);
		DFileSetAccess(a, mode);
		DFileOpen(a);
		return (DFileIsOpen(a) != 0) ? 0 : -1;
	}

	/// <summary>
	/// Sets the exception's text (its DString) to the system's message for the error code.
	/// </summary>
	internal unsafe static void icr(CFileException* e, int error)
	{
		char* message = stackalloc char[512];
		uint length = FormatMessageW(4096u | 512u, null, (uint)error, 0u, message, 512u, null);
		while (length > 0 && (message[length - 1] == '\n' || message[length - 1] == '\r' || message[length - 1] == ' '))
		{
			length--;
		}
		DStringAssignWide((DString*)e, message, (int)length);
	}

	/// <summary>
	/// Opens the document or URL s with the program the system associates with it; 1 when that
	/// program was started, 0 otherwise.
	/// </summary>
	internal unsafe static int ShellLaunch(char* s)
	{
		if (s == null || *s == 0)
		{
			return 0;
		}
		try
		{
			using (Process.Start(new ProcessStartInfo(new string(s)) { UseShellExecute = true }))
			{
			}
			return 1;
		}
		catch (Exception e) when (e is System.ComponentModel.Win32Exception || e is InvalidOperationException || e is System.IO.FileNotFoundException || e is PlatformNotSupportedException)
		{
			return 0;
		}
	}

	/// <summary>
	/// Deletes the CWriterToTemp's temp-file writer (a 240-byte CWriterToFile, already closed by
	/// heg) and forgets it.
	/// </summary>
	internal unsafe static void ied(acw* holder)
	{
		byte* writer = *(byte**)holder;
		if (writer != null)
		{
			*(int*)holder = 0;
			CharBufferRelease((AllocByteBuffer*)(writer + 4));
			DStringFree((DString*)(writer + 72 + 120));
			delete(writer, 240u);
		}
	}

	/// <summary>
	/// Releases the reader the holder owns (flag +4): its buffer and its memory.
	/// </summary>
	internal unsafe static void idw(acv* holder)
	{
		byte* reader = *(byte**)holder;
		if (*((byte*)holder + 4) != 0 && reader != null)
		{
			*(int*)holder = 0;
			CharBufferRelease((AllocByteBuffer*)(reader + 4));
			delete(reader);
		}
		*(int*)holder = 0;
		*((byte*)holder + 4) = 0;
	}

	/// <summary>
	/// Opens the file for reading (DFile +2000) from its start (+2160); 0 on success, otherwise
	/// the system error, which is also kept as the stream's error code (+1912).
	/// </summary>
	internal unsafe static int FileInputStreamOpen(DFileInputStream* a, sbyte* name)
	{
		DFile* file = (DFile*)((byte*)a + 2000);
		DFileClose(file);
		DStringAssignText((DString*)((byte*)file + 120), name);
		DFileSetAccess(file, 1);
		DFileOpen(file);
		*(long*)((byte*)a + 2160) = 0;
		if (DFileIsOpen(file) == 0)
		{
			int error = DFileGetError(file);
			*(int*)((byte*)a + 1912) = error;
			return (error != 0) ? error : -1;
		}
		*(int*)((byte*)a + 1912) = 0;
		return 0;
	}
}
