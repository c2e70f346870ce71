using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

internal partial class Module1
{
    /// <summary>
    /// Empties the buffer at a: the first byte becomes a zero terminator and the int at offset 512
    /// becomes the length. dzn, dzd, dze, dzo and dzg all read and write this same layout: text
    /// bytes from offset 0, and the length at 512.
    /// </summary>
    internal unsafe static void dzm(ju* a)
    {
        *(sbyte*)a = 0;
        *(int*)((nint)a + 512) = 0;
    }

    /// <summary>
    /// Appends exactly slen bytes from s, or nothing at all; there is no partial copy. Example:
    /// with length 500, slen 11 gives 500+11+1 = 512, which is not below 512, so the call does
    /// nothing. slen 10 gives 511, so the bytes are copied, the length becomes 510 and the
    /// terminator lands at offset 510.
    /// </summary>
    internal unsafe static void dzn(ju* a, sbyte* s, int slen)
    {
        int num = *(int*)((nint)a + 512);
        // The +1 keeps room for the terminator, and the comparison is strict. So at most 510 text
        // bytes fit, and the terminator never reaches the length field at 512.
        if (slen + num + 1 < 512)
        {
            // The copy starts at the current end, which is the old terminator's position, so that
            // terminator is overwritten and a new one is written after the new length.
            memmove((void*)(num + (nint)a), (void*)s, (uint)slen);
            *(int*)((nint)a + 512) = *(int*)((nint)a + 512) + slen;
            *(sbyte*)(*(int*)((nint)a + 512) + (nint)a) = 0;
        }
    }

    /// <summary>
    /// Appends a zero-terminated string under the same all-or-nothing 512-byte rule as the
    /// length-taking overload. A null s leaves the buffer unchanged, and an empty s copies nothing
    /// but rewrites the terminator.
    /// </summary>
    internal unsafe static void dzn(ju* a, sbyte* s)
    {
        if (s != null)
        {
            sbyte* ptr = s;
            if (*s != 0)
            {
                do
                {
                    ptr = (sbyte*)((nint)ptr + 1);
                }
                while (*ptr != 0);
            }
            // Byte count up to, but not including, the terminator.
            int num = (int)((nint)ptr - (nint)s);
            int num2 = *(int*)((nint)a + 512);
            if (num + num2 + 1 < 512)
            {
                memmove((void*)(num2 + (nint)a), (void*)s, (uint)num);
                *(int*)((nint)a + 512) = *(int*)((nint)a + 512) + num;
                *(sbyte*)(*(int*)((nint)a + 512) + (nint)a) = 0;
            }
        }
    }

    /// <summary>
    /// Clearing first turns the append into an assignment. A null s or an oversized s therefore
    /// leaves the buffer empty rather than holding its old text.
    /// </summary>
    internal unsafe static void dzd(ju* a, sbyte* s)
    {
        *(sbyte*)a = 0;
        *(int*)((nint)a + 512) = 0;
        dzn(a, s);
    }

    /// <summary>
    /// Same assignment as dzd, but it returns a so the call can be chained.
    /// </summary>
    internal unsafe static ju* dze(ju* a, sbyte* s)
    {
        *(sbyte*)a = 0;
        *(int*)((nint)a + 512) = 0;
        dzn(a, s);
        return a;
    }

    internal unsafe static void dzo(DFileException* a, sbyte* name)
    {
        // The name buffer inside the exception record starts at offset 548. It is laid out like
        // every buffer that dzn handles: text first, then the length at +512.
        ju* ptr = (ju*)((nint)a + 548);
        *(sbyte*)ptr = 0;
        *(int*)((nint)ptr + 512) = 0;
        dzn(ptr, name);
    }

    /// <summary>
    /// Initialises an exception record from a file. It zeroes the numeric fields, empties both
    /// embedded buffers and calls dzl. It then copies the file's name pointer (offset 152) into the
    /// buffer at 548. The other fields are copied only when the file's int at offset 8 is not -1.
    /// </summary>
    internal unsafe static DFileException* dzg(DFileException* a, DFile* file)
    {
        *(long*)a = 0L;
        *(long*)((nint)a + 8) = 0L;
        *(int*)((nint)a + 16) = 0;
        *(sbyte*)((nint)a + 20) = 0;
        *(long*)((nint)a + 24) = 0L;
        *(sbyte*)((nint)a + 32) = 0;
        *(int*)((nint)a + 32 + 512) = 0;
        // The first buffer spans offsets 32 to 547: 512 text bytes plus the length at 544. So the
        // second buffer begins right after it, at 548.
        DFileException* ptr = (DFileException*)((nint)a + 548);
        ju* ptr2 = (ju*)ptr;
        *(sbyte*)ptr2 = 0;
        *(int*)((nint)ptr2 + 512) = 0;
        dzl(a);
        // dzn ignores a null pointer, so a file without a name leaves the name buffer empty.
        sbyte* s = *(sbyte**)((nint)file + 152);
        ju* ptr3 = (ju*)ptr;
        *(sbyte*)ptr3 = 0;
        *(int*)((nint)ptr3 + 512) = 0;
        dzn(ptr3, s);
        // Only in this case are the longs from file offsets 112 and 48 copied and the flag byte at
        // 20 set to 1. Otherwise those fields keep the zeros written above.
        if (*(int*)((nint)file + 8) != -1)
        {
            *(long*)((nint)a + 8) = *(long*)((nint)file + 112);
            *(long*)a = *(long*)((nint)file + 48);
            *(sbyte*)((nint)a + 20) = 1;
        }
        return a;
    }

    internal unsafe static int dzt(DString* a)
    {
        return *(int*)((nint)a + 28);
    }

    internal unsafe static sbyte* dzu(DUtf8StringFromUiString* a)
    {
        return *(sbyte**)((nint)a + 32);
    }

    /// <summary>
    /// Writes v as text into the struct's own bytes through I64_to_A, passing 64 and 16, and
    /// returns the struct. dzw then hands back those same bytes as a string pointer.
    /// </summary>
    internal unsafe static HexNum* dzv(HexNum* a, long v)
    {
        I64_to_A(v, (sbyte*)a, 64, 16);
        return a;
    }

    internal unsafe static sbyte* dzw(HexNum* a)
    {
        return (sbyte*)a;
    }

    /// <summary>
    /// Thin wrapper over the CRT _time64. It returns the current time as seconds since the Unix
    /// epoch and also stores it through _Time when that pointer is not null.
    /// </summary>
    internal unsafe static long dzx(long* _Time)
    {
        return _time64(_Time);
    }

    internal unsafe static void dzy(DString* a, int v)
    {
        ikf(a, v);
    }

    /// <summary>
    /// Copies the seven bytes of a date one field at a time: a 16-bit year at offset 0, then single
    /// bytes for month, day, hour, minute and second at offsets 2 to 6, matching the checks in eae
    /// and ead.
    /// </summary>
    internal unsafe static dtsFileDate* FileDateCopy(dtsFileDate* a, dtsFileDate* other)
    {
        *(ushort*)a = *(ushort*)other;
        *(sbyte*)((nint)a + 2) = *(sbyte*)((nint)other + 2);
        *(sbyte*)((nint)a + 3) = *(sbyte*)((nint)other + 3);
        *(sbyte*)((nint)a + 4) = *(sbyte*)((nint)other + 4);
        *(sbyte*)((nint)a + 5) = *(sbyte*)((nint)other + 5);
        *(sbyte*)((nint)a + 6) = *(sbyte*)((nint)other + 6);
        return a;
    }

    /// <summary>
    /// Zeroes all seven date bytes. The result fails eae, because year 0 is below its range.
    /// </summary>
    internal unsafe static dtsFileDate* eac(dtsFileDate* a)
    {
        *(short*)a = 0;
        *(sbyte*)((nint)a + 2) = 0;
        *(sbyte*)((nint)a + 3) = 0;
        *(sbyte*)((nint)a + 4) = 0;
        *(sbyte*)((nint)a + 5) = 0;
        *(sbyte*)((nint)a + 6) = 0;
        return a;
    }

    internal unsafe static DFileDate* dza(DFileDate* a)
    {
        *(short*)a = 0;
        *(sbyte*)((nint)a + 2) = 0;
        *(sbyte*)((nint)a + 3) = 0;
        *(sbyte*)((nint)a + 4) = 0;
        *(sbyte*)((nint)a + 5) = 0;
        *(sbyte*)((nint)a + 6) = 0;
        return a;
    }

    /// <summary>
    /// Checks the time part only: hour 0-23 at offset 4, minute 0-59 at offset 5 and second 0-59 at
    /// offset 6. Each field is read as a signed byte, so a raw value above 127 shows up as negative
    /// and fails. Example: 23:59:59 passes, while 24:00:00 or a seconds value of 60 fails.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool ead(dtsFileDate* a)
    {
        sbyte* ptr = (sbyte*)((nint)a + 4);
        sbyte b = *ptr;
        if (b >= 0 && b < 24)
        {
            sbyte* ptr2 = (sbyte*)((nint)a + 5);
            sbyte b2 = *ptr2;
            if (b2 >= 0 && b2 < 60)
            {
                sbyte* ptr3 = (sbyte*)((nint)a + 6);
                sbyte b3 = *ptr3;
                return (byte)((b3 >= 0 && b3 < 60) ? 1u : 0u) != 0;
            }
        }
        return (byte)0 != 0;
    }

    /// <summary>
    /// Checks the date part only: year 1602-3999 (both bounds are exclusive), month 1-12, and day
    /// 1-31 with no check against the month's length. An all-zero date fails because year 0 is
    /// out of range.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool eae(dtsFileDate* a)
    {
        ushort* ptr = (ushort*)a;
        ushort num = *ptr;
        if (num > 1601 && num < 4000)
        {
            sbyte* ptr2 = (sbyte*)((nint)a + 2);
            sbyte b = *ptr2;
            if (b >= 1 && b <= 12)
            {
                sbyte* ptr3 = (sbyte*)((nint)a + 3);
                sbyte b2 = *ptr3;
                return (byte)((b2 >= 1 && b2 <= 31) ? 1u : 0u) != 0;
            }
        }
        return (byte)0 != 0;
    }

    /// <summary>
    /// A date is valid only when both the time check (ead) and the date check (eae) pass. eae runs
    /// only if ead succeeds. Example: an all-zero date passes ead as 00:00:00 but fails in eae on
    /// year 0, so the result is false.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool eaf(dtsFileDate* a)
    {
        int result;
        if (ead(a))
        {
            result = (eae(a) ? 1 : 0);
            return (byte)result != 0;
        }

        result = 0;
        return (byte)result != 0;
    }

    /// <summary>
    /// Wraps the CRT _gmtime64_s, which splits *_Time into UTC fields in _Tm and returns 0 on
    /// success or an error code otherwise.
    /// </summary>
    internal unsafe static int eag(tm* _Tm, long* _Time)
    {
        return _gmtime64_s(_Tm, _Time);
    }

    /// <summary>
    /// Destroys the object as a DString. dzu reads the text pointer at offset 32, the same offset
    /// eee reads from a DString, so the two types share that layout.
    /// </summary>
    internal unsafe static void eah(DUtf8StringFromUiString* a)
    {
        DStringDestroy((DString*)a);
    }

    /// <summary>
    /// Returns true when every UTF-16 unit is at most 127, and true for an empty string. A negative
    /// len makes the function measure up to the zero terminator first. s must not be null whenever
    /// len is negative or positive, because it is dereferenced.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool strIsLowChars(char* s, int len)
    {
        if (len < 0)
        {
            char* ptr = s;
            if (*s != 0)
            {
                do
                {
                    ptr = (char*)((nint)ptr + 2);
                }
                while (*ptr != 0);
            }
            // The pointer difference is in bytes, and the shift by one turns it into a count of
            // 2-byte chars.
            len = (int)((nint)ptr - (nint)s >> 1);
        }

        for (int i = 0; i < len; i++)
        {
            char* ptr2 = s;
            s = (char*)((nint)ptr2 + 2);
            // The first unit above 127 ends the scan early.
            if (*(ushort*)ptr2 > 127)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Counts UTF-16 units up to the terminator. A null pointer gives 0.
    /// </summary>
    internal unsafe static int swcslen(char* s)
    {
        if (s != null)
        {
            char* ptr = s;
            if (*s != 0)
            {
                do
                {
                    ptr = (char*)((nint)ptr + 2);
                }
                while (*ptr != 0);
            }
            return (int)((nint)ptr - (nint)s >> 1);
        }
        return 0;
    }

    /// <summary>
    /// Measures the wide string (null counts as length 0) and forwards to the overload that takes
    /// an explicit length.
    /// </summary>
    internal unsafe static void DStringAssignWide(DString* a, char* ws)
    {
        int ws_len;
        if (ws != null)
        {
            char* ptr = ws;
            if (*ws != 0)
            {
                do
                {
                    ptr = (char*)((nint)ptr + 2);
                }
                while (*ptr != 0);
            }
            ws_len = (int)((nint)ptr - (nint)ws >> 1);
        }
        else
        {
            ws_len = 0;
        }
        DStringAssignWide(a, ws, ws_len);
    }

    internal unsafe static DString* dto(DString* a, DString* ds)
    {
        // Copies from ds using its text pointer at offset 32 and the count at offset 24. This
        // count at 24 is not the int at 28 that dzt returns.
        dve(a, *(sbyte**)((nint)ds + 32), *(int*)((nint)ds + 24));
        return a;
    }

    internal unsafe static void eal(dtsFileDate* a)
    {
        *(short*)a = 0;
        *(sbyte*)((nint)a + 2) = 0;
        *(sbyte*)((nint)a + 3) = 0;
        *(sbyte*)((nint)a + 4) = 0;
        *(sbyte*)((nint)a + 5) = 0;
        *(sbyte*)((nint)a + 6) = 0;
    }

    /// <summary>
    /// Checks the type by reading the int marker at offset 108. The pointer is returned only when
    /// that marker matches; any other value, or a null pData, gives null.
    /// </summary>
    internal unsafe static DInputStreamBase* eau(void* pData)
    {
        return (pData != null) && *(int*)((nint)pData + 108) == 2004313702 ? (DInputStreamBase*)pData : null;
    }

    /// <summary>
    /// Stores the error code at 1912 and its message in the string at 1916. InputStreamFillRecord
    /// later copies the same code out at 1912, and ebf resets it to 0.
    /// </summary>
    internal unsafe static void eav(DInputStreamBase* a, int code, sbyte* msg)
    {
        *(int*)((nint)a + 1912) = code;
        DStringAssignText((DString*)((nint)a + 1916), msg);
    }

    /// <summary>
    /// Publishes a stream to callers through the dest record. The record gets the stream pointer,
    /// the five callback pointers, the embedded file info at 112, the block at 624, an optional
    /// text pointer, the size, two dates, the string-set data and three ints. Pointers are stored
    /// as 32-bit ints.
    /// </summary>
    internal unsafe static void InputStreamFillRecord(DInputStreamBase* a, dtsInputStream* dest)
    {
        *(int*)((nint)dest + 26) = (int)a;
        *(int*)((nint)dest + 30) = (int)SeekFileStreamCallbackPtr;
        *(int*)((nint)dest + 94) = (int)FileStreamFileInfoCallbackPtr;
        *(int*)((nint)dest + 38) = (int)FileStreamPositionCallbackPtr;
        *(int*)((nint)dest + 78) = (int)FileStreamSizeCallbackPtr;
        *(int*)((nint)dest + 34) = (int)ReadFileStreamCallbackPtr;
        // The file info embedded at offset 112 doubles as the record's first field.
        // SourceFileInfoFromStream reads dest's first pointer back as a name.
        DInputStreamBase* ptr = (DInputStreamBase*)((nint)a + 112);
        *(DInputStreamBase**)dest = ptr;
        *(int*)((nint)dest + 42) = (int)((nint)a + 624);
        // The text pointer at 1908 is passed on only when it is not blank. Otherwise dest gets 0,
        // so readers see null rather than an empty or whitespace string.
        if (!strIsBlank(*(sbyte**)((nint)a + 1908)))
        {
            *(int*)((nint)dest + 4) = *(int*)((nint)a + 1908);
        }
        else
        {
            *(int*)((nint)dest + 4) = 0;
        }

        // Same size rule as eef: the 64-bit size at 1606 wins whenever it is nonzero. Example: eea
        // stores 3,000,000,000 at 1606 and 0 at 1024, so the 64-bit value is chosen here. A true
        // size of 0 falls through to the 32-bit field, which is also 0.
        dtsFileInfo* ptr2 = (dtsFileInfo*)ptr;
        long num = *(long*)((nint)ptr2 + 1606);
        long num2;
        if (num != 0L)
        {
            num2 = num;
        }
        else
        {
            num2 = *(int*)((nint)ptr2 + 1024);
        }

        SetInputStreamSize(dest, num2);
        // The two source dates sit seven bytes apart (1140 and 1147), matching the seven-byte date
        // that FileDateCopy handles, and they land at dest offsets 12 and 19.
        FileDateCopy((dtsFileDate*)((nint)dest + 12), (dtsFileDate*)((nint)a + 1140));
        FileDateCopy((dtsFileDate*)((nint)dest + 19), (dtsFileDate*)((nint)a + 1147));
        *(int*)((nint)dest + 46) = (int)StringSetData((DStringSet*)((nint)a + 4));
        *(int*)((nint)dest + 62) = *(int*)((nint)a + 1912);
        *(int*)((nint)dest + 58) = *(int*)((nint)a + 1948);
        *(int*)((nint)dest + 50) = *(int*)((nint)a + 1952);
    }

    /// <summary>
    /// Replaces the stream's contents with a copy of bytes bytes from pData. dsb runs on the
    /// structure at 1996 before the data pointer at 2000 is read, so the pointer used is the one
    /// present after that call. pData must hold at least bytes bytes. The error code is cleared
    /// afterwards.
    /// </summary>
    internal unsafe static void ebf(DMemoryInputStream* a, sbyte* pData, int bytes)
    {
        dsb((eu*)((nint)a + 1996), bytes, true);
        memmove(*(sbyte**)((nint)a + 2000), (void*)pData, (uint)bytes);
        ebg(a, (long)bytes);
        *(int*)((nint)a + 1912) = 0;
    }

    /// <summary>
    /// Cuts bytes bytes out of the data starting at offset, using the length at 2012. An offset at
    /// or past the end does nothing. A range that runs past the end drops everything from offset
    /// onward. Otherwise the tail shifts down. Example: length 10, offset 3, bytes 4 moves 3 bytes
    /// from index 7 to index 3 and leaves length 6. The read position at 2008 is not changed here.
    /// </summary>
    internal unsafe static void ebh(DMemoryInputStream* a, int offset, int bytes)
    {
        int num = *(int*)((nint)a + 2012);
        if (offset < num)
        {
            if (offset + bytes > num)
            {
                *(int*)((nint)a + 2012) = offset;
            }
            else if (offset >= 0 && bytes > 0)
            {
                sbyte* num2 = *(sbyte**)((nint)a + 2000) + offset;
                // Count of tail bytes after the removed range: num - offset - bytes.
                memmove(num2, num2 + bytes, (uint)(num - offset - bytes));
                *(int*)((nint)a + 2012) = *(int*)((nint)a + 2012) - bytes;
            }
        }
    }

    /// <summary>
    /// Points the stream at the caller's memory without copying it. After dtq runs, the structure
    /// at 1996 gets pData in its pointer field (+4, the same 2000 that readers use), bytes in its
    /// int at +0 and 0 in its flag at +8. ebf, by contrast, copies the data.
    /// </summary>
    internal unsafe static void ebi(DMemoryInputStream* a, void* pData, int bytes)
    {
        eu* ptr = (eu*)((nint)a + 1996);
        dtq(ptr);
        *(void**)((nint)ptr + 4) = pData;
        *(int*)ptr = bytes;
        *(sbyte*)((nint)ptr + 8) = 0;
        ebg(a, (long)bytes);
    }

    /// <summary>
    /// Makes a copy of a memory stream. It allocates 2016 bytes and constructs them with ebb. Then
    /// it copies the file info, the error code, the strings at 1916 and 1876, and the data, sized
    /// by the source length at 2012.
    /// </summary>
    internal unsafe static DMemoryInputStream* ebj(DMemoryInputStream* a)
    {
        DMemoryInputStream* ptr2;
        DMemoryInputStream* ptr = (DMemoryInputStream*)@new(2016u);
        // The flag is set only after ebb returns. If ebb throws, the finally block frees the raw
        // 2016-byte block so the allocation does not leak.
        bool flag = false;
        try
        {
            ptr2 = (ptr != null) ? ebb(ptr) : null;
            flag = true;
        }
        finally
        {
            if (!flag)
            {
                delete((void*)ptr, 2016u);
            }
        }

        eeh((DInputStreamBase*)ptr2, (dtsFileInfo*)((nint)a + 112));
        *(int*)((nint)ptr2 + 1912) = *(int*)((nint)a + 1912);
        AssignFrom((DString*)((nint)ptr2 + 1916), (DString*)((nint)a + 1916));
        AssignFrom((DString*)((nint)ptr2 + 1876), (DString*)((nint)a + 1876));
        dsb((eu*)((nint)ptr2 + 1996), *(int*)((nint)a + 2012), true);
        ebf(ptr2, *(sbyte**)((nint)a + 2000), *(int*)((nint)a + 2012));
        return ptr2;
    }

    /// <summary>
    /// Reads up to bytes bytes from the current position at 2008, then advances the position by the
    /// count it returns. Example: length 10, position 7, request 5: 7+5 &gt;= 10, so only 3 bytes
    /// are copied and the position becomes 10. A later call returns 0.
    /// </summary>
    internal unsafe static int ebk(DMemoryInputStream* a, void* dest, int bytes)
    {
        int num = *(int*)((nint)a + 2008);
        int num2 = *(int*)((nint)a + 2012);
        // If the position lies past the length (after ebl or ebh), bytes comes out negative.
        // Nothing is copied, the position moves back to the length and the negative count is
        // returned.
        if (num + bytes >= num2)
        {
            bytes = num2 - num;
        }
        if (bytes > 0)
        {
            memmove(dest, *(sbyte**)((nint)a + 2000) + num, (uint)bytes);
        }
        *(int*)((nint)a + 2008) = *(int*)((nint)a + 2008) + bytes;
        return bytes;
    }

    /// <summary>
    /// Sets the read position, narrowing it to int. There is no range check here; ebk handles a
    /// position at or past the length.
    /// </summary>
    internal unsafe static void ebl(DMemoryInputStream* a, long where)
    {
        *(int*)((nint)a + 2008) = (int)where;
    }

    /// <summary>
    /// Stores a 64-bit position, which edi returns unchanged.
    /// </summary>
    internal unsafe static void ebs(DFileInputStream* a, long where)
    {
        *(long*)((nint)a + 2160) = where;
    }

    internal unsafe static DDataSourceBase* ecd(void* pData)
    {
        // Checks the type through the int marker at offset 4 and returns null on a mismatch or a
        // null pData. Anything that passes ecj also passes this check.
        return (pData != null) && *(int*)((nint)pData + 4) == 33686018 ? (DDataSourceBase*)pData : null;
    }

    /// <summary>
    /// Fills a data-source record: the object pointer at +4, the rewind and next-doc callbacks at
    /// +8 and +12, and at +24 a pointer to the object's field at offset 8.
    /// </summary>
    internal unsafe static void ece(DDataSourceBase* a, dtsDataSource* dest)
    {
        *(DDataSourceBase**)((nint)dest + 4) = a;
        *(int*)((nint)dest + 8) = (int)RewindCallbackPtr;
        *(int*)((nint)dest + 12) = (int)NextDocCallbackPtr;
        *(int*)((nint)dest + 24) = (int)((nint)a + 8);
    }

    /// <summary>
    /// Does everything ece does, plus three extra callbacks at +32, +36 and +40.
    /// </summary>
    internal unsafe static void eci(DDataSourceBase2* a, dtsDataSource* dest)
    {
        *(DDataSourceBase2**)((nint)dest + 4) = a;
        *(int*)((nint)dest + 8) = (int)RewindCallbackPtr;
        *(int*)((nint)dest + 12) = (int)NextDocCallbackPtr;
        *(int*)((nint)dest + 24) = (int)((nint)a + 8);
        *(int*)((nint)dest + 32) = (int)DocInfoCallbackPtr;
        *(int*)((nint)dest + 36) = (int)DocStreamCallbackPtr;
        *(int*)((nint)dest + 40) = (int)DocNameCallbackPtr;
    }

    internal unsafe static DDataSourceBase2* ecj(void* pData)
    {
        // Stricter than ecd: it needs the marker at 4 and a second marker at 228 before the
        // pointer is accepted.
        return (pData != null) && *(int*)((nint)pData + 4) == 33686018 && *(int*)((nint)pData + 228) == 50529027
            ? (DDataSourceBase2*)pData
            : null;
    }

    /// <summary>
    /// Runs the raw copy first, then sets the two string properties at 76 and 124 from other's text
    /// pointers at 4 and 20. Each property is refreshed right after its text is set.
    /// </summary>
    internal unsafe static void eck(DDataSourceFileInfo* a, dtsDataSourceFileInfo* other)
    {
        CopyDataSourceFileInfo((dtsDataSourceFileInfo*)a, other);
        DStringProperty* ptr = (DStringProperty*)((nint)a + 76);
        StringPropertySetText(ptr, *(sbyte**)((nint)other + 4));
        StringPropertyRefresh(ptr);
        DStringProperty* ptr2 = (DStringProperty*)((nint)a + 124);
        StringPropertySetText(ptr2, *(sbyte**)((nint)other + 20));
        StringPropertyRefresh(ptr2);
    }

    internal unsafe static void SourceFileInfoFromStream(DDataSourceFileInfo* a, dtsInputStream* stream)
    {
        DStringProperty* ptr = (DStringProperty*)((nint)a + 76);
        StringPropertySetText(ptr, *(sbyte**)stream);
        StringPropertyRefresh(ptr);
        FileDateCopy((dtsFileDate*)((nint)a + 24), (dtsFileDate*)((nint)stream + 12));
        FileDateCopy((dtsFileDate*)((nint)a + 31), (dtsFileDate*)((nint)stream + 19));
        // The size comes from the 64-bit field at 86 only when it is greater than zero. A zero or
        // negative value falls back to the 32-bit int at 8, which is the same rule edk uses. eef
        // also accepts negative values.
        long num = *(long*)((nint)stream + 86);
        long val;
        if (num > 0L)
        {
            val = num;
        }
        else
        {
            val = *(int*)((nint)stream + 8);
        }

        *(long*)((nint)a + 8) = val;
    }

    /// <summary>
    /// Hands the held pointer to the caller and clears both the pointer (int at 0) and the flag
    /// byte at 4 without calling eda. The holder is then left empty.
    /// </summary>
    internal unsafe static DUtf8MemoryInputStream* ecm(ka* a)
    {
        int result = *(int*)a;
        *(int*)a = 0;
        *(sbyte*)((nint)a + 4) = 0;
        return (DUtf8MemoryInputStream*)result;
    }

    internal unsafe static DUtf8MemoryInputStream* ecn(ka* a)
    {
        return *(DUtf8MemoryInputStream**)a;
    }

    internal unsafe static void eco(ka* a)
    {
        eda(a);
    }

    /// <summary>
    /// Sets up the holder for p. It clears the fields, calls eda on the cleared holder, then stores
    /// p. The flag at 4 becomes 1 exactly when p is not null.
    /// </summary>
    internal unsafe static ka* ecp(ka* a, DUtf8MemoryInputStream* p)
    {
        *(sbyte*)((nint)a + 4) = 0;
        *(int*)a = 0;
        eda(a);
        *(DUtf8MemoryInputStream**)a = p;
        // The double negation turns "p is not null" into 1 and a null p into 0.
        int num = ((p == null) ? 1 : 0) == 0 ? 1 : 0;
        *(sbyte*)((nint)a + 4) = (sbyte)num;
        return a;
    }

    /// <summary>
    /// Same release as ecm, for the holder type that carries a DMemoryInputStream.
    /// </summary>
    internal unsafe static DMemoryInputStream* ecq(kb* a)
    {
        int result = *(int*)a;
        *(int*)a = 0;
        *(sbyte*)((nint)a + 4) = 0;
        return (DMemoryInputStream*)result;
    }

    internal unsafe static DMemoryInputStream* ecr(kb* a)
    {
        return *(DMemoryInputStream**)a;
    }

    internal unsafe static void ecs(kb* a)
    {
        edd(a);
    }

    /// <summary>
    /// Same setup as ecp: clear, call edd, store p, and set the flag when p is not null.
    /// </summary>
    internal unsafe static kb* ect(kb* a, DMemoryInputStream* p)
    {
        *(sbyte*)((nint)a + 4) = 0;
        *(int*)a = 0;
        edd(a);
        *(DMemoryInputStream**)a = p;
        int num = ((p == null) ? 1 : 0) == 0 ? 1 : 0;
        *(sbyte*)((nint)a + 4) = (sbyte)num;
        return a;
    }

    /// <summary>
    /// Same release as ecm, for the holder type that carries a DFileInputStream.
    /// </summary>
    internal unsafe static DFileInputStream* ecu(kc* a)
    {
        int result = *(int*)a;
        *(int*)a = 0;
        *(sbyte*)((nint)a + 4) = 0;
        return (DFileInputStream*)result;
    }

    internal unsafe static DFileInputStream* ecv(kc* a)
    {
        return *(DFileInputStream**)a;
    }

    internal unsafe static void ecw(kc* a)
    {
        edg(a);
    }

    /// <summary>
    /// Same setup as ecp, with edg called on the cleared holder.
    /// </summary>
    internal unsafe static kc* ecx(kc* a, DFileInputStream* p)
    {
        *(sbyte*)((nint)a + 4) = 0;
        *(int*)a = 0;
        edg(a);
        *(DFileInputStream**)a = p;
        int num = ((p == null) ? 1 : 0) == 0 ? 1 : 0;
        *(sbyte*)((nint)a + 4) = (sbyte)num;
        return a;
    }

    /// <summary>
    /// Zeroes the pointer and the flag directly, without calling eda.
    /// </summary>
    internal unsafe static void ecy(ka* a)
    {
        *(sbyte*)((nint)a + 4) = 0;
        *(int*)a = 0;
    }

    /// <summary>
    /// Replaces the held pointer. eda runs on the current contents first, then p is stored and the
    /// flag reflects whether p is not null. p is returned.
    /// </summary>
    internal unsafe static DUtf8MemoryInputStream* ecz(ka* a, DUtf8MemoryInputStream* p)
    {
        eda(a);
        *(DUtf8MemoryInputStream**)a = p;
        int num = ((p == null) ? 1 : 0) == 0 ? 1 : 0;
        *(sbyte*)((nint)a + 4) = (sbyte)num;
        return p;
    }

    internal unsafe static void edb(kb* a)
    {
        *(sbyte*)((nint)a + 4) = 0;
        *(int*)a = 0;
    }

    /// <summary>
    /// Same replacement as ecz for the memory-stream holder, with edd called first.
    /// </summary>
    internal unsafe static DMemoryInputStream* edc(kb* a, DMemoryInputStream* p)
    {
        edd(a);
        *(DMemoryInputStream**)a = p;
        int num = ((p == null) ? 1 : 0) == 0 ? 1 : 0;
        *(sbyte*)((nint)a + 4) = (sbyte)num;
        return p;
    }

    internal unsafe static void ede(kc* a)
    {
        *(sbyte*)((nint)a + 4) = 0;
        *(int*)a = 0;
    }

    /// <summary>
    /// Same replacement as ecz for the file-stream holder, with edg called first.
    /// </summary>
    internal unsafe static DFileInputStream* edf(kc* a, DFileInputStream* p)
    {
        edg(a);
        *(DFileInputStream**)a = p;
        int num = ((p == null) ? 1 : 0) == 0 ? 1 : 0;
        *(sbyte*)((nint)a + 4) = (sbyte)num;
        return p;
    }

    internal unsafe static void edh(DDataSourceBase* a)
    {
    }

    internal unsafe static long edi(DFileInputStream* a)
    {
        return *(long*)((nint)a + 2160);
    }

    /// <summary>
    /// Widens the 32-bit read position at 2008 to long.
    /// </summary>
    internal unsafe static long edj(DMemoryInputStream* a)
    {
        return *(int*)((nint)a + 2008);
    }

    /// <summary>
    /// The 64-bit size at 86 is used only when it is positive. Otherwise the 32-bit size at 8 is
    /// returned.
    /// </summary>
    internal unsafe static long edk(dtsInputStream* a)
    {
        long num = *(long*)((nint)a + 86);
        if (num > 0L)
        {
            return num;
        }

        return *(int*)((nint)a + 8);
    }

    /// <summary>
    /// Sets the text without calling StringPropertyRefresh, unlike edp, which refreshes after
    /// setting it.
    /// </summary>
    internal unsafe static void edn(DStringProperty* a, sbyte* s)
    {
        StringPropertySetText(a, s);
    }

    internal unsafe static DStringProperty* edp(DStringProperty* a, sbyte* other)
    {
        StringPropertySetText(a, other);
        StringPropertyRefresh(a);
        return a;
    }

    /// <summary>
    /// Frees the five pointers at offsets 8 to 24. The fields still hold the freed addresses
    /// afterwards.
    /// </summary>
    internal unsafe static void edq(dtsErrorInfo* a)
    {
        delete(*(sbyte**)((nint)a + 8));
        delete(*(sbyte**)((nint)a + 12));
        delete(*(sbyte**)((nint)a + 16));
        delete(*(sbyte**)((nint)a + 20));
        delete(*(sbyte**)((nint)a + 24));
    }

    internal unsafe static void eds(DInputStreamBase* a, dtsFileInfo* info)
    {
        // Copies the file info embedded at offset 112 into info. eeh passes the same two arguments
        // in the opposite order.
        CopyFileInfo(info, (dtsFileInfo*)((nint)a + 112));
    }

    internal unsafe static int edu(DFileInputStream* a)
    {
        // The DFile sits at offset 2000 of the file stream. Both edu and edw forward to it.
        return DFileGetError((DFile*)((nint)a + 2000));
    }

    internal unsafe static int edw(DFileInputStream* a)
    {
        return dxa((DFile*)((nint)a + 2000));
    }

    /// <summary>
    /// Copies at most len-1 bytes of t into s and then zero-terminates s. Example: len 4 with t
    /// "hello" copies "hel" and then a terminator. A null t with len &gt; 0 leaves s as an empty
    /// string. A null s writes nothing.
    /// </summary>
    internal unsafe static void strCopy(sbyte* s, sbyte* t, int len)
    {
        if (t != null)
        {
            if (s != null)
            {
                sbyte b = *t;
                if (b != 0)
                {
                    // s and t advance in step, so the fixed gap between them lets each step read
                    // the next source byte at s + num.
                    int num = (int)((nint)t - (nint)s);
                    int num2;
                    do
                    {
                        int num3 = len;
                        len--;
                        // The post-decrement check stops after len-1 bytes and keeps the last byte
                        // of s for the terminator.
                        if (num3 <= 1)
                        {
                            break;
                        }

                        *s = b;
                        s = (sbyte*)((nint)s + 1);
                        sbyte b2 = *(sbyte*)(num + (nint)s);
                        b = b2;
                        num2 = b2;
                    }
                    while (num2 != 0);
                }
                *s = 0;
            }
        }
        else if (s != null && len > 0)
        {
            *s = 0;
        }
    }

    internal unsafe static void edx(DFile* a, dtsFileDate* d)
    {
        // The two dates of a DFile lie seven bytes apart: edx copies the one at 71, and edy copies
        // the one at 64.
        FileDateCopy(d, (dtsFileDate*)((nint)a + 71));
    }

    internal unsafe static void edy(DFile* a, dtsFileDate* d)
    {
        FileDateCopy(d, (dtsFileDate*)((nint)a + 64));
    }

    internal unsafe static int edz(DMemoryInputStream* a)
    {
        return *(int*)((nint)a + 2012);
    }

    /// <summary>
    /// The 64-bit size is always stored. The 32-bit copy gets the value only when it fits. Example:
    /// 3,000,000,000 exceeds 2,147,483,647, so the 32-bit field becomes 0, and eef then reads the
    /// 64-bit field instead.
    /// </summary>
    internal unsafe static void eea(dtsFileInfo* a, long s)
    {
        *(long*)((nint)a + 1606) = s;
        if (s > 2147483647L)
        {
            *(int*)((nint)a + 1024) = 0;
        }
        else
        {
            *(int*)((nint)a + 1024) = (int)s;
        }
    }

    internal unsafe static sbyte* eeb(DMemoryInputStream* a)
    {
        return *(sbyte**)((nint)a + 2000);
    }

    internal unsafe static void eec(DMemoryInputStream* a, int size)
    {
        dsb((eu*)((nint)a + 1996), size, true);
    }

    internal unsafe static sbyte* eed(DStringSetProperty* a)
    {
        return StringSetData((DStringSet*)a);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool eee(DString* a)
    {
        return strIsBlank(*(sbyte**)((nint)a + 32));
    }

    /// <summary>
    /// A nonzero 64-bit size wins. Otherwise the 32-bit field is returned, so a file info set by
    /// eea always reports the full value.
    /// </summary>
    internal unsafe static long eef(dtsFileInfo* a)
    {
        long num = *(long*)((nint)a + 1606);
        if (num != 0L)
        {
            return num;
        }

        return *(int*)((nint)a + 1024);
    }

    /// <summary>
    /// Copies info into the stream's embedded file info at 112, then assigns its leading text to
    /// the string at 1960. The assignment is skipped when the string's int at +24 (offset 1984, the
    /// same count dto passes along with the text) is 511 or more and info's leading text is also at
    /// least 511 bytes long. In that case the string keeps its previous value.
    /// </summary>
    internal unsafe static void eeh(DInputStreamBase* a, dtsFileInfo* info)
    {
        DInputStreamBase* ptr = (DInputStreamBase*)((nint)a + 112);
        CopyFileInfo((dtsFileInfo*)ptr, info);
        if (*(int*)((nint)a + 1984) >= 511)
        {
            sbyte* ptr2 = (sbyte*)info;
            if (*(sbyte*)info != 0)
            {
                do
                {
                    ptr2 = (sbyte*)((nint)ptr2 + 1);
                }
                while (*ptr2 != 0);
            }
            if ((uint)((nint)ptr2 - (nint)info) >= 511u)
            {
                return;
            }
        }
        DStringAssignText((DString*)((nint)a + 1960), (sbyte*)ptr);
    }

    [SpecialName]
    internal unsafe static std.kk* eek(std.kk* a, std.kk* A_0)
    {
        // Returns a unchanged; A_0 is never read.
        return a;
    }

    internal unsafe static int een(CRegistryKey* a, sbyte* key)
    {
        // Forwards to the four-argument overload, with 0 and 0u around key.
        return een(a, 0, key, 0u);
    }

    internal unsafe static HKEY__* eeo(CRegistryKey* a)
    {
        return *(HKEY__**)a;
    }

    internal unsafe static void eer(sbyte* s)
    {
        // Passes the text to __OutputDebugString.
        __OutputDebugString(s);
    }

    /// <summary>
    /// Clears the flag at 1546. Every efx, efy and ega wrapper checks that flag on the global bcj,
    /// so clearing it silences them all.
    /// </summary>
    internal unsafe static void efc(DLogger* a)
    {
        *(bool*)((nint)a + 1546) = false;
    }

    internal unsafe static void efh(DLogger* a, [MarshalAs(UnmanagedType.U1)] bool v)
    {
        *(bool*)((nint)a + 1547) = v;
    }

    internal unsafe static void efi(DLogger* a, [MarshalAs(UnmanagedType.U1)] bool v)
    {
        *(bool*)((nint)a + 1544) = v;
    }

    internal unsafe static void efk(DLogger* a)
    {
        // Calls efd, then efg with the int at 1428 and false, in that order.
        efd(a);
        efg(a, *(int*)((nint)a + 1428), false);
    }

    internal unsafe static void efw(DLogger* a, sbyte* folder, sbyte* filter)
    {
    }

    /// <summary>
    /// Each of these wrappers forwards to the matching efj overload. They do so only when the
    /// global logger bcj exists and its enable byte at 1546, the one efc clears, is nonzero.
    /// Otherwise they do nothing.
    /// </summary>
    internal unsafe static void efx(sbyte* s, sbyte* a, sbyte* b)
    {
        if (bcj != null && (*(byte*)((nint)bcj + 1546) != 0))
        {
            efj(bcj, s, a, b);
        }
    }

    internal unsafe static void efx(sbyte* s, sbyte* a, sbyte* b, sbyte* c)
    {
        if (bcj != null && (*(byte*)((nint)bcj + 1546) != 0))
        {
            efj(bcj, s, a, b, c);
        }
    }

    internal unsafe static void efx(sbyte* s, char* a, char* b)
    {
        if (bcj != null && (*(byte*)((nint)bcj + 1546) != 0))
        {
            efj(bcj, s, a, b);
        }
    }

    internal unsafe static void ikg(sbyte* s, char* a, char* b)
    {
        if (bcj != null && (*(byte*)((nint)bcj + 1546) != 0))
        {
            efj(bcj, s, a, b);
        }
    }

    internal unsafe static void efx(sbyte* s, sbyte* t)
    {
        if (bcj != null && (*(byte*)((nint)bcj + 1546) != 0))
        {
            efj(bcj, s, t);
        }
    }

    internal unsafe static void efx(sbyte* s, int v)
    {
        if (bcj != null && (*(byte*)((nint)bcj + 1546) != 0))
        {
            efj(bcj, s, v);
        }
    }

    internal unsafe static void efx(sbyte* s, long v)
    {
        if (bcj != null && (*(byte*)((nint)bcj + 1546) != 0))
        {
            efj(bcj, s, v);
        }
    }

    /// <summary>
    /// The ulong is cast to long before forwarding, so values above long.MaxValue arrive as
    /// negative numbers.
    /// </summary>
    internal unsafe static void efx(sbyte* s, ulong v)
    {
        if (bcj != null && (*(byte*)((nint)bcj + 1546) != 0))
        {
            efj(bcj, s, (long)v);
        }
    }

    /// <summary>
    /// A uint widens to long exactly, so it goes through the long overload and its enable check.
    /// </summary>
    internal unsafe static void efx(sbyte* s, uint v)
    {
        efx(s, (long)v);
    }

    internal unsafe static void iki(sbyte* s, uint v)
    {
        efx(s, (long)v);
    }

    /// <summary>
    /// Forwards to the int overload, which performs the enable check.
    /// </summary>
    internal unsafe static void ikh(sbyte* s, int v)
    {
        efx(s, v);
    }

    internal unsafe static void efx(sbyte* s, void* ptr)
    {
        if (bcj != null && (*(byte*)((nint)bcj + 1546) != 0))
        {
            efj(bcj, s, ptr);
        }
    }

    internal unsafe static void efx(sbyte* s)
    {
        if (bcj != null && (*(byte*)((nint)bcj + 1546) != 0))
        {
            efj(bcj, s);
        }
    }

    internal unsafe static void efx(sbyte* s, long a, long b)
    {
        if (bcj != null && (*(byte*)((nint)bcj + 1546) != 0))
        {
            efj(bcj, s, a, b);
        }
    }

    /// <summary>
    /// Forwards to efs under the same enable check as efx.
    /// </summary>
    internal unsafe static void efy(sbyte* fn, sbyte* what)
    {
        if (bcj != null && (*(byte*)((nint)bcj + 1546) != 0))
        {
            efs(bcj, fn, what);
        }
    }

    internal unsafe static void efz(sbyte* fn, sbyte* filter)
    {
    }

    /// <summary>
    /// Forwards all three arguments to efr under the same enable check.
    /// </summary>
    internal unsafe static void ega(sbyte* a, sbyte* b, sbyte* c)
    {
        if (bcj != null && (*(byte*)((nint)bcj + 1546) != 0))
        {
            efr(bcj, a, b, c);
        }
    }

    internal unsafe static void efx(char* s, char* a, char* b)
    {
        if (bcj != null && (*(byte*)((nint)bcj + 1546) != 0))
        {
            efj(bcj, s, a, b);
        }
    }

    internal unsafe static void efx(char* s, char* t)
    {
        if (bcj != null && (*(byte*)((nint)bcj + 1546) != 0))
        {
            efj(bcj, s, t);
        }
    }

    internal unsafe static void efx(char* s, int v)
    {
        if (bcj != null && (*(byte*)((nint)bcj + 1546) != 0))
        {
            efj(bcj, s, v);
        }
    }

    internal unsafe static void efx(char* s, void* ptr)
    {
        if (bcj != null && (*(byte*)((nint)bcj + 1546) != 0))
        {
            efj(bcj, s, ptr);
        }
    }

    internal unsafe static void efx(char* s)
    {
        if (bcj != null && (*(byte*)((nint)bcj + 1546) != 0))
        {
            efj(bcj, s);
        }
    }

    internal unsafe static void efx(char* s, int a, int b)
    {
        if (bcj != null && (*(byte*)((nint)bcj + 1546) != 0))
        {
            efj(bcj, s, a, b);
        }
    }

    /// <summary>
    /// Unlike the logging wrappers, this checks only that bcj exists and not the enable byte at
    /// 1546, so eff runs even when logging has been turned off with efc.
    /// </summary>
    internal unsafe static void egc()
    {
        if (bcj != null)
        {
            eff(bcj);
        }
    }
}
