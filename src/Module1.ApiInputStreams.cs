/*
 * Reads and writes fixed-offset fields of native stream, file, string, date, exception and buffer
 * structures, treating them as raw bytes or 32-bit slots and storing pointers as 32-bit integers.
 * Memory input streams keep their bytes in a buffer at slot 471 (count there, data pointer at slot
 * 472, owned flag after), with a read position at slot 474 and a length at slot 475; the read,
 * remove and seek helpers share these. The export helpers copy an object's address, callback
 * pointers and chosen fields into flat descriptors. Holder helpers manage a pointer slot plus an
 * owned flag byte. The remaining helpers wrap CRT number and string routines.
 */
using System.Runtime.InteropServices;
using INT16 = System.Int16;
using INT32 = System.Int32;
using INT64 = System.Int64;
using UINT16 = System.UInt16;
using UINT32 = System.UInt32;
using UINT64 = System.UInt64;

internal unsafe partial class Module1
{
    /// <summary>
    /// Win32 BY_HANDLE_FILE_INFORMATION holds the attributes at byte 0, then the creation,
    /// last-access and last-write FILETIMEs at bytes 4, 12 and 20. These land at bytes 12, 4 and 20
    /// of the target, and the four leading flag bytes are then set to 1.
    /// </summary>
    internal static void CopyFileTimes(FileTimes* a, _BY_HANDLE_FILE_INFORMATION* bhfi)
    {
        *(INT64*)((byte*)a + 12) = *(INT64*)((byte*)bhfi + 4);
        *(INT64*)((byte*)a + 20) = *(INT64*)((byte*)bhfi + 20);
        *(INT64*)((byte*)a + 4) = *(INT64*)((byte*)bhfi + 12);
        *((sbyte*)a + 2) = 1;
        *((sbyte*)a + 1) = 1;
        *((sbyte*)a + 3) = 1;
        *((sbyte*)a + 0) = 1;
    }

    internal static void* DetachFileId(DFile* a)
    {
        INT32 handle_;

        // The slot is read before ResetFile runs, so the value returned is the one held on entry,
        // whatever the reset does to the object.
        handle_ = *((INT32*)a + 2);
        ResetFile(a);
        return (void*)handle_;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsFileOpen(DFile* a)
    {
        return true;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsBufferFull(DFile* a)
    {
        // Any nonzero byte at offset 31 counts as true; IsLocked uses byte 32 the same way.
        return *((sbyte*)a + 31) != 0;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsLocked(DFile* a)
    {
        return *((sbyte*)a + 32) != 0;
    }

    internal static void ResetString(DString* s)
    {
        ClearLength(s);
        Finish(s);
    }

    internal static char* GetWideBuffer(DWString* a)
    {
        // The first slot holds the character buffer address and the next slot the length in
        // characters, which AppendWideStringTo doubles into a byte count.
        return (char*)*(INT32*)a;
    }

    internal static int GetWideLength(DWString* a)
    {
        return *((INT32*)a + 1);
    }

    internal static dtsFileDate* AssignFileDateTime(dtsFileDate* a, dtsFileDate* other)
    {
        CopyDate(a, other);
        return a;
    }

    internal static DFileDate* InitFileDateFrom(DFileDate* a, dtsFileDate* other)
    {
        *(INT16*)a = 0;
        *((sbyte*)a + 2) = 0;
        *((sbyte*)a + 3) = 0;
        *((sbyte*)a + 4) = 0;
        *((sbyte*)a + 5) = 0;
        *((sbyte*)a + 6) = 0;
        // The seven bytes are zeroed, then filled by CopyDate. They use the layout that
        // IsValidFileDate and IsValidFileTime read: a 16-bit year at bytes 0 and 1, then month,
        // day, hour, minute and second.
        CopyDate((dtsFileDate*)a, other);
        return a;
    }

    internal static void* GetFileId(DFile* a)
    {
        // Reads the same slot that DetachFileId returns, but leaves the object untouched.
        return (void*)*((INT32*)a + 2);
    }

    internal static void CopyExceptionFrom(DFileException* a, DFileException* other)
    {
        *((INT64*)a + 3) = *((INT64*)other + 3);
        // The exception layout is two 64-bit values at bytes 0 and 8, a flag byte at 16, a 64-bit
        // code at 24, a 1024-byte message at 32 and a 512-byte file name at 1056, ending at byte
        // 1568.
        strCopy((sbyte*)a + 32, (sbyte*)other + 32, 1024);
        strCopy((sbyte*)a + 1056, (sbyte*)other + 1056, 512);
        *(INT64*)a = *(INT64*)other;
        *((INT64*)a + 1) = *((INT64*)other + 1);
        *((byte*)a + 16) = *((byte*)other + 16);
    }

    internal static void SetExceptionMessage(DFileException* a, sbyte* s)
    {
        // The flag at byte 16 is raised only when a message is given. A null message just empties
        // the text and leaves the flag as it was.
        if (s != null)
        {
            strCopy((sbyte*)a + 32, s, 1024);
            *((sbyte*)a + 16) = 1;
        }
        else
        {
            *((sbyte*)a + 32) = 0;
        }
    }

    internal static void SetExceptionCode(DFileException* a, INT64 v)
    {
        *((INT64*)a + 3) = v;
        int b;
        // The flag follows the code: a code of 5 sets it to 1, and a code of 0 sets it to 0 even
        // if a message raised it earlier.
        if (v != 0L)
        {
            b = 1;
        }
        else
        {
            b = 0;
        }

        *((sbyte*)a + 16) = (sbyte)b;
    }

    /// <summary>
    /// Only the first byte of the message and of the file name is zeroed, which empties both
    /// strings without wiping their buffers.
    /// </summary>
    internal static void ClearException(DFileException* a)
    {
        *((INT64*)a + 3) = 0L;
        *((sbyte*)a + 32) = 0;
        *((sbyte*)a + 1056) = 0;
        *(INT64*)a = 0L;
        *((INT64*)a + 1) = 0L;
        *((sbyte*)a + 16) = 0;
    }

    internal static void SetExceptionFileName(DFileException* a, sbyte* name)
    {
        // Unlike SetExceptionMessage, this leaves the flag byte at 16 unchanged.
        strCopy((sbyte*)a + 1056, name, 512);
    }

    internal static INT32 GetStringCapacity(DString* a)
    {
        // In the DString helpers here, slot 1 holds the length, slot 2 this capacity and slot 3
        // the text pointer. UpperCaseString passes capacity plus 1 as its buffer size.
        return *((INT32*)a + 2);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool ContainsSubstring(DString* a, sbyte* substr)
    {
        // A search from index 0 returns a negative index when nothing is found, so any index of 0
        // or more means a match.
        return IndexOfFrom(a, substr, 0) >= 0;
    }

    internal static sbyte* GetUtf8Buffer(DUtf8StringFromUiString* a)
    {
        // The text pointer sits at slot 3, which is byte 12.
        return (sbyte*)*((INT32*)a + 3);
    }

    internal static HexNum* FormatHex64(HexNum* a, INT64 v)
    {
        // The HexNum is itself the text buffer. The conversion is handed 64 bytes (0x40) and radix
        // 16, so the structure must be at least that large, and GetHexText returns the same
        // address.
        Int64ToAscii(v, (sbyte*)a, 0x00000040, 0x00000010);
        return a;
    }

    internal static sbyte* GetHexText(HexNum* a)
    {
        return (sbyte*)a;
    }

    internal static INT64 GetCurrentTime64(INT64* _Time)
    {
        // _time64 returns seconds since the Unix epoch and also stores them through _Time when
        // that pointer is non-null.
        return _time64(_Time);
    }

    internal static void AppendIntToString(DString* a, INT32 v)
    {
        AppendInt32(a, v);
    }

    internal static dtsFileDate* ClearFileDateTime(dtsFileDate* a)
    {
        *(INT16*)a = 0;
        *((sbyte*)a + 2) = 0;
        *((sbyte*)a + 3) = 0;
        *((sbyte*)a + 4) = 0;
        *((sbyte*)a + 5) = 0;
        *((sbyte*)a + 6) = 0;
        // All-zero fields fail IsValidFileDate, because year 0 is not above 1601 and a month or
        // day of 0 is below 1. The time 00:00:00 still passes IsValidFileTime.
        return a;
    }

    internal static DFileDate* ClearFileDate(DFileDate* a)
    {
        *(INT16*)a = 0;
        *((sbyte*)a + 2) = 0;
        *((sbyte*)a + 3) = 0;
        *((sbyte*)a + 4) = 0;
        *((sbyte*)a + 5) = 0;
        *((sbyte*)a + 6) = 0;
        // Performs the same seven-byte reset as ClearFileDateTime, applied to a DFileDate.
        return a;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsValidFileTime(dtsFileDate* a)
    {
        sbyte hour = *((sbyte*)a + 4);
        sbyte minute = *((sbyte*)a + 5);
        sbyte second = *((sbyte*)a + 6);
        // The fields are signed bytes, so a stored 200 reads as -56 and fails the lower bound.
        // 23:59:59 passes, and an hour of 24 fails.
        return hour >= 0 && hour < 24
            && minute >= 0 && minute < 60
            && second >= 0 && second < 60;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsValidFileDate(dtsFileDate* a)
    {
        UINT16 year = *(UINT16*)a;
        sbyte month = *((sbyte*)a + 2);
        sbyte day = *((sbyte*)a + 3);
        // The year must be 1602 to 3999 inclusive, the month 1 to 12 and the day 1 to 31 whatever
        // the month. So 31 February passes, while year 1601 fails.
        return year > 1601 && year < 4000
            && month >= 1 && month <= 12
            && day >= 1 && day <= 31;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsValidFileDateTime(dtsFileDate* a)
    {
        return IsValidFileTime(a) && IsValidFileDate(a);
    }

    internal static int ConvertToUtcTm(tm* _Tm, INT64* _Time)
    {
        // _gmtime64_s returns 0 on success and a nonzero error code otherwise.
        return _gmtime64_s(_Tm, _Time);
    }

    internal static DString* CopyStringContent(DString* a, DString* ds)
    {
        // The text pointer (slot 3) and length (slot 1) of ds are appended after whatever a
        // already holds, so a keeps its earlier content in front.
        AppendRaw(a, (sbyte*)*((INT32*)ds + 3), *((INT32*)ds + 1));
        return a;
    }

    internal static DInputStreamBase* AsInputStream(void* pData)
    {
        // The pointer is accepted only when slot 11 (byte 44) holds the stream tag value. A null
        // pointer or any other value yields null.
        if (pData != null && *((INT32*)pData + 11) == 0x77776666)
        {
            return (DInputStreamBase*)pData;
        }

        return null;
    }

    internal static void SetStreamError(DInputStreamBase* a, INT32 code, sbyte* msg)
    {
        *((INT32*)a + 458) = code;
        // The error code lives at slot 458 and its message DString at slot 459. ExportStreamInfo
        // reads slot 458 back out, and AppendBuffer resets it to 0.
        AssignString((DString*)((INT32*)a + 459), msg);
    }

    internal static void ExportStreamInfo(DInputStreamBase* a, dtsInputStream* dest)
    {
        *(INT32*)((byte*)dest + 26) = (INT32)a;
        *(INT32*)((byte*)dest + 30) = SeekStreamCallbackPtr;
        *(INT32*)((byte*)dest + 94) = StreamFileInfoCallbackPtr;
        *(INT32*)((byte*)dest + 38) = StreamPositionCallbackPtr;
        *(INT32*)((byte*)dest + 78) = StreamSizeCallbackPtr;
        *(INT32*)((byte*)dest + 34) = ReadStreamCallbackPtr;
        long b, c;
        dtsFileInfo* d;
        // The block at byte 48 (slot 12) is the stream's dtsFileInfo, the same block that
        // CopyStreamFileInfo and CloneMemoryStream read. Its address is exported at descriptor
        // byte 0, next to the object address at 26 and the callback pointers.
        DInputStreamBase* f = (DInputStreamBase*)((byte*)a + 48);
        *(INT32*)dest = (INT32)f;
        *(INT32*)((byte*)dest + 42) = (INT32)((byte*)a + 560);
        // A blank string at slot 456 is exported as a null pointer rather than a pointer to blank
        // text.
        if (!strIsBlank((sbyte*)*((INT32*)a + 456)))
        {
            *((INT32*)dest + 1) = *((INT32*)a + 456);
        }
        else
        {
            *((INT32*)dest + 1) = 0;
        }

        d = (dtsFileInfo*)f;
        c = *(INT64*)((byte*)d + 1606);
        // The 64-bit size at byte 1606 of the file info wins when nonzero; otherwise the 32-bit
        // size at slot 256 is used. For example, values of 0 and 5000 export 5000.
        if (c != 0L)
        {
            b = c;
        }
        else
        {
            b = *((INT32*)d + 256);
        }

        SetInputStreamSize(dest, b);
        // The two seven-byte dates at stream bytes 1076 and 1083 go to descriptor bytes 12 and 19,
        // where LoadFileInfoFromStream reads them.
        CopyDate((dtsFileDate*)((INT32*)dest + 3), (dtsFileDate*)((byte*)a + 1076));
        CopyDate((dtsFileDate*)((byte*)dest + 19), (dtsFileDate*)((byte*)a + 1083));
        *(INT32*)((byte*)dest + 46) = (INT32)GetBuffer((DStringSet*)((INT32*)a + 1));
        *(INT32*)((byte*)dest + 62) = *((INT32*)a + 458);
        *(INT32*)((byte*)dest + 58) = *((INT32*)a + 462);
        *(INT32*)((byte*)dest + 50) = *((INT32*)a + 464);
    }

    internal static void AppendBuffer(DMemoryInputStream* a, sbyte* pData, INT32 bytes)
    {
        // The bytes are copied to the start of the buffer's data at slot 472, and memmove
        // tolerates overlap with pData. SetBytesRead is then called with the same count before the
        // error code at slot 458 is cleared.
        Allocate((ByteBuffer*)((INT32*)a + 471), bytes, true);
        memmove((void*)*((INT32*)a + 472), (void*)pData, (uint)bytes);
        SetBytesRead(a, bytes);
        *((INT32*)a + 458) = 0;
    }

    internal static void RemoveBufferRange(DMemoryInputStream* a, INT32 offset, INT32 bytes)
    {
        // Slot 475 is the stored length. Nothing changes when offset is at or past it, and a range
        // running past the end cuts the length down to offset.
        INT32 b = *((INT32*)a + 475);
        if (offset < b)
        {
            if (offset + bytes > b)
            {
                *((INT32*)a + 475) = offset;
            }
            else if (offset >= 0 && bytes > 0)
            {
                // The tail after the range slides down over it. With length 10, offset 2 and bytes
                // 3, the 5 bytes at 5..9 move to 2..6 and the length becomes 7.
                int c = *((INT32*)a + 472) + offset;
                memmove((void*)c, (void*)(c + bytes), (uint)(b - offset - bytes));
                *((INT32*)a + 475) = *((INT32*)a + 475) - bytes;
            }
        }
    }

    internal static void SetBufferView(DMemoryInputStream* a, void* pData, INT32 bytes)
    {
        ByteBuffer* b = (ByteBuffer*)((INT32*)a + 471);
        // The old buffer is freed first, then the ByteBuffer points at the caller's memory with
        // the owned flag at byte 8 set to 0. The bytes are not copied, so ReadBytes reads pData
        // directly and that memory must stay valid while the stream uses it.
        FreeBuffer(b);
        *((INT32*)b + 1) = (INT32)pData;
        *(INT32*)b = bytes;
        *((sbyte*)b + 8) = 0;
        SetBytesRead(a, bytes);
    }

    internal static DMemoryInputStream* CloneMemoryStream(DMemoryInputStream* a)
    {
        DMemoryInputStream* b;
        // The 1904 bytes are allocated by hand. If ConstructMemoryStream throws, constructed is
        // still false and the finally block deletes them.
        DMemoryInputStream* c = (DMemoryInputStream*)@new(1904u);
        bool constructed = false;
        try
        {
            if (c != null)
            {
                b = ConstructMemoryStream(c);
            }
            else
            {
                b = null;
            }

            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                delete((void*)c, 1904u);
            }
        }

        // The clone receives the file info, error text and the string at slot 453, then a private
        // copy of the buffered bytes, and last the error code, which AppendBuffer clears.
        SetFileInfo((DInputStreamBase*)b, (dtsFileInfo*)((INT32*)a + 12));
        AssignStringIfDifferent((DString*)((INT32*)b + 459), (DString*)((INT32*)a + 459));
        AssignStringIfDifferent((DString*)((INT32*)b + 453), (DString*)((INT32*)a + 453));
        // The source length at slot 475 sets the copy size. The source's read position at slot 474
        // is not carried over.
        Allocate((ByteBuffer*)((INT32*)b + 471), *((INT32*)a + 475), true);
        AppendBuffer(b, (sbyte*)*((INT32*)a + 472), *((INT32*)a + 475));
        *((INT32*)b + 458) = *((INT32*)a + 458);
        return b;
    }

    internal static INT32 ReadBytes(DMemoryInputStream* a, void* dest, INT32 bytes)
    {
        // b is the read position (slot 474) and c the length (slot 475).
        INT32 b = *((INT32*)a + 474);
        INT32 c = *((INT32*)a + 475);
        // A request that reaches the end is cut to what remains. With position 8, length 10 and a
        // request of 5, 2 bytes are copied and the position moves to 10; a further call copies
        // nothing and returns 0.
        if (b + bytes >= c)
        {
            bytes = c - b;
        }

        if (bytes > 0)
        {
            memmove(dest, (void*)(*((INT32*)a + 472) + b), (uint)bytes);
        }

        *((INT32*)a + 474) = *((INT32*)a + 474) + bytes;
        return bytes;
    }

    internal static void SeekMemoryPosition(DMemoryInputStream* a, INT64 @where)
    {
        *((INT32*)a + 474) = (INT32)@where;
    }

    /// <summary>
    /// The file position is a 64-bit value at slot 254 (byte 2032), and GetFilePosition reads it
    /// back.
    /// </summary>
    internal static void SeekFilePosition(DFileInputStream* a, INT64 @where)
    {
        *((INT64*)a + 254) = @where;
    }

    internal static DDataSourceBase* AsDataSource(void* pData)
    {
        // Slot 1 must hold the data source tag. AsExtendedDataSource checks this tag plus a second
        // one at slot 57, so any object it accepts also passes this test.
        if (pData != null && *((INT32*)pData + 1) == 0x2020202)
        {
            return (DDataSourceBase*)pData;
        }

        return null;
    }

    /// <summary>
    /// The descriptor gets the object address at slot 1, the rewind and next-document callbacks at
    /// slots 2 and 3, and at slot 6 the address 8 bytes into the object.
    /// </summary>
    internal static void ExportDataSource(DDataSourceBase* a, dtsDataSource* dest)
    {
        *((INT32*)dest + 1) = (INT32)a;
        *((INT32*)dest + 2) = RewindCallbackPtr;
        *((INT32*)dest + 3) = NextDocCallbackPtr;
        *((INT32*)dest + 6) = (INT32)((byte*)a + 8);
    }

    /// <summary>
    /// Fills the same slots as ExportDataSource and adds three document callbacks at slots 8 to 10.
    /// </summary>
    internal static void ExportExtendedDataSource(DDataSourceBase2* a, dtsDataSource* dest)
    {
        *((INT32*)dest + 1) = (INT32)a;
        *((INT32*)dest + 2) = RewindCallbackPtr;
        *((INT32*)dest + 3) = NextDocCallbackPtr;
        *((INT32*)dest + 6) = (INT32)((byte*)a + 8);
        *((INT32*)dest + 8) = DocInfoCallbackPtr;
        *((INT32*)dest + 9) = DocStreamCallbackPtr;
        *((INT32*)dest + 10) = DocNameCallbackPtr;
    }

    internal static DDataSourceBase2* AsExtendedDataSource(void* pData)
    {
        if (pData != null && *((INT32*)pData + 1) == 0x2020202 && *((INT32*)pData + 57) == 0x3030303)
        {
            return (DDataSourceBase2*)pData;
        }

        return null;
    }

    internal static void CopyFileInfoFrom(DDataSourceFileInfo* a, dtsDataSourceFileInfo* other)
    {
        // The flat copy runs first. The string properties at bytes 76 and 108 are then assigned
        // from the text pointers in other's slots 1 and 5, and each is refreshed after its
        // assignment.
        CopyDataSourceFileInfo((dtsDataSourceFileInfo*)a, other);
        DStringProperty* b;
        DStringProperty* c = (DStringProperty*)((byte*)a + 76);
        AssignString((DString*)c, (sbyte*)*((INT32*)other + 1));
        RefreshProperty(c);
        b = (DStringProperty*)((byte*)a + 108);
        AssignString((DString*)b, (sbyte*)*((INT32*)other + 5));
        RefreshProperty(b);
    }

    internal static void LoadFileInfoFromStream(DDataSourceFileInfo* a, dtsInputStream* stream)
    {
        long b, c;
        DStringProperty* d = (DStringProperty*)((byte*)a + 76);
        // The name comes from the text pointer in the stream's first slot. The dates come from
        // bytes 12 and 19, where ExportStreamInfo places them.
        AssignString((DString*)d, (sbyte*)*(INT32*)stream);
        RefreshProperty(d);
        CopyDate((dtsFileDate*)((byte*)a + 24), (dtsFileDate*)((byte*)stream + 12));
        CopyDate((dtsFileDate*)((byte*)a + 31), (dtsFileDate*)((byte*)stream + 19));
        c = *(INT64*)((byte*)stream + 86);
        // This is the same size rule as GetStreamSize: the 64-bit size at byte 86 when positive,
        // else the 32-bit size at slot 2. The result goes to the 64-bit field at byte 8.
        if (c > 0L)
        {
            b = c;
        }
        else
        {
            b = *((INT32*)stream + 2);
        }

        *((INT64*)a + 1) = b;
    }

    internal static DUtf8MemoryInputStream* TakeUtf8Stream(Utf8StreamHolder* a)
    {
        INT32 p_;

        // The holder keeps the pointer in its first slot and an owned flag at byte 4. Taking
        // clears both and returns the pointer, so the holder no longer refers to the stream;
        // TakeMemoryStream and TakeFileStream work the same way.
        p_ = *(INT32*)a;
        *(INT32*)a = 0;
        *((sbyte*)a + 4) = 0;
        return (DUtf8MemoryInputStream*)p_;
    }

    internal static DUtf8MemoryInputStream* GetUtf8Stream(Utf8StreamHolder* a)
    {
        return (DUtf8MemoryInputStream*)*(INT32*)a;
    }

    internal static void ResetUtf8Stream(Utf8StreamHolder* a)
    {
        DeleteUtf8Stream(a);
    }

    internal static Utf8StreamHolder* AttachUtf8Stream(Utf8StreamHolder* a, DUtf8MemoryInputStream* p)
    {
        *((sbyte*)a + 4) = 0;
        *(INT32*)a = 0;
        // The pointer and flag are zeroed before DeleteUtf8Stream, so that call gets an empty
        // holder and never sees the previous pointer; ReplaceUtf8Stream deletes with the contents
        // still in place. The flag then becomes 1 only when p is non-null.
        DeleteUtf8Stream(a);
        *(INT32*)a = (INT32)p;
        *((sbyte*)a + 4) = (sbyte)(p == null ? 0 : 1);
        return a;
    }

    internal static DMemoryInputStream* TakeMemoryStream(MemoryStreamHolder* a)
    {
        INT32 p_;

        p_ = *(INT32*)a;
        *(INT32*)a = 0;
        *((sbyte*)a + 4) = 0;
        return (DMemoryInputStream*)p_;
    }

    internal static void ResetMemoryStream(MemoryStreamHolder* a)
    {
        ReleaseMemoryStream(a);
    }

    internal static MemoryStreamHolder* AttachMemoryStream(MemoryStreamHolder* a, DMemoryInputStream* p)
    {
        *((sbyte*)a + 4) = 0;
        *(INT32*)a = 0;
        // Follows the AttachUtf8Stream pattern, with ReleaseMemoryStream as the release step.
        ReleaseMemoryStream(a);
        *(INT32*)a = (INT32)p;
        *((sbyte*)a + 4) = (sbyte)(p == null ? 0 : 1);
        return a;
    }

    internal static DFileInputStream* TakeFileStream(FileStreamHolder* a)
    {
        INT32 p_;

        p_ = *(INT32*)a;
        *(INT32*)a = 0;
        *((sbyte*)a + 4) = 0;
        return (DFileInputStream*)p_;
    }

    internal static void ResetFileStream(FileStreamHolder* a)
    {
        ReleaseFileStream(a);
    }

    internal static FileStreamHolder* AttachFileStream(FileStreamHolder* a, DFileInputStream* p)
    {
        *((sbyte*)a + 4) = 0;
        *(INT32*)a = 0;
        // Follows the AttachUtf8Stream pattern for file streams, with ReleaseFileStream as the
        // release step.
        ReleaseFileStream(a);
        *(INT32*)a = (INT32)p;
        *((sbyte*)a + 4) = (sbyte)(p == null ? 0 : 1);
        return a;
    }

    internal static void SetBufferOwned(ByteBuffer* a, sbyte* pData, INT32 aCount, [MarshalAs(UnmanagedType.U1)] bool shouldDelete)
    {
        // The current buffer is freed before the new pointer, count and flag are stored.
        // shouldDelete becomes the owned flag at byte 8, which SetBufferView sets to 0.
        FreeBuffer(a);
        *((INT32*)a + 1) = (INT32)pData;
        *(INT32*)a = aCount;
        *(bool*)((byte*)a + 8) = shouldDelete;
    }

    internal static void ResetBuffer(ByteBuffer* a)
    {
        FreeBuffer(a);
    }

    internal static ByteBuffer* InitBuffer(ByteBuffer* a, INT32 aSize)
    {
        *(INT32*)a = 0;
        *((INT32*)a + 1) = 0;
        *((sbyte*)a + 8) = 0;
        // The fields are zeroed first so Allocate starts from an empty buffer. A size of 0 or less
        // leaves the buffer empty with no allocation.
        if (aSize > 0)
        {
            Allocate(a, aSize, true);
        }

        return a;
    }

    /// <summary>
    /// Zeroes the pointer and flag without deleting, so the stream is left to whatever else refers
    /// to it.
    /// </summary>
    internal static void ClearUtf8Pointer(Utf8StreamHolder* a)
    {
        *((sbyte*)a + 4) = 0;
        *(INT32*)a = 0;
    }

    internal static DUtf8MemoryInputStream* ReplaceUtf8Stream(Utf8StreamHolder* a, DUtf8MemoryInputStream* p)
    {
        // The current stream is deleted first, then p is installed and returned.
        DeleteUtf8Stream(a);
        *(INT32*)a = (INT32)p;
        *((sbyte*)a + 4) = (sbyte)(p == null ? 0 : 1);
        return p;
    }

    internal static void ClearMemoryPointer(MemoryStreamHolder* a)
    {
        *((sbyte*)a + 4) = 0;
        *(INT32*)a = 0;
    }

    internal static void ClearFilePointer(FileStreamHolder* a)
    {
        *((sbyte*)a + 4) = 0;
        *(INT32*)a = 0;
    }

    /// <summary>
    /// Zeroes the count, pointer and flag without calling FreeBuffer, so any block held is not
    /// released here.
    /// </summary>
    internal static void ClearBuffer(ByteBuffer* a)
    {
        *(INT32*)a = 0;
        *((INT32*)a + 1) = 0;
        *((sbyte*)a + 8) = 0;
    }

    internal static void ReleaseDataSource(DDataSourceBase* a)
    {
    }

    internal static long GetFilePosition(DFileInputStream* a)
    {
        return *((INT64*)a + 254);
    }

    internal static long GetMemoryPosition(DMemoryInputStream* a)
    {
        // The 32-bit position slot is widened to the 64-bit return type.
        return *((INT32*)a + 474);
    }

    internal static long GetStreamSize(dtsInputStream* a)
    {
        // For example, a 64-bit size of 0 with a 32-bit size of 4096 gives 4096, while
        // 5,000,000,000 in the 64-bit field is returned as is.
        long b = *(INT64*)((byte*)a + 86);
        if (b > 0L)
        {
            return b;
        }

        return *((INT32*)a + 2);
    }

    internal static void SetPropertyValue(DStringProperty* a, sbyte* s)
    {
        AssignString((DString*)a, s);
    }

    internal static DStringProperty* SetPropertyValueAndRefresh(DStringProperty* a, sbyte* other)
    {
        AssignString((DString*)a, other);
        RefreshProperty(a);
        return a;
    }

    internal static void FreeErrorInfo(dtsErrorInfo* a)
    {
        // The five pointers at slots 2 to 6 are released in turn, and the slots keep their old
        // values afterwards.
        ReleaseMemory((void*)*((INT32*)a + 2));
        ReleaseMemory((void*)*((INT32*)a + 3));
        ReleaseMemory((void*)*((INT32*)a + 4));
        ReleaseMemory((void*)*((INT32*)a + 5));
        ReleaseMemory((void*)*((INT32*)a + 6));
    }

    internal static void CopyStreamFileInfo(DInputStreamBase* a, dtsFileInfo* info)
    {
        CopyFileInfo(info, (dtsFileInfo*)((INT32*)a + 12));
    }

    internal static void GetLastAccessDate(DFile* a, dtsFileDate* d)
    {
        // The last-access date sits at byte 71, one seven-byte date after the creation date at
        // byte 64.
        CopyDate(d, (dtsFileDate*)((byte*)a + 71));
    }

    internal static void GetCreationDate(DFile* a, dtsFileDate* d)
    {
        CopyDate(d, (dtsFileDate*)((byte*)a + 64));
    }

    internal static INT32 GetMemoryLength(DMemoryInputStream* a)
    {
        return *((INT32*)a + 475);
    }

    internal static sbyte* GetStringSetText(DStringSetProperty* a)
    {
        return GetBuffer((DStringSet*)a);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool Int32ToAscii(INT32 v, sbyte* buf, INT32 bufSize, INT32 radix)
    {
        *buf = 0;
        // The buffer is emptied first so it holds an empty string even if the conversion reports
        // an error, and buf needs at least one byte. True means the CRT call returned 0.
        return _itoa_s(v, buf, (UINT32)bufSize, radix) == 0;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool UInt32ToAscii(UINT32 v, sbyte* buf, INT32 bufSize, INT32 radix)
    {
        *buf = 0;
        return _ultoa_s(v, buf, (UINT32)bufSize, radix) == 0;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool UInt64ToAscii(UINT64 v, sbyte* buf, INT32 bufSize, INT32 radix)
    {
        *buf = 0;
        return _ui64toa_s(v, buf, (UINT32)bufSize, radix) == 0;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool Int64ToAscii(INT64 v, sbyte* buf, INT32 bufSize, INT32 radix)
    {
        *buf = 0;
        // FormatHex64 calls this with a 64-byte buffer and radix 16.
        return _i64toa_s(v, buf, (UINT32)bufSize, radix) == 0;
    }

    internal static INT32 HexStringToInt(sbyte* s)
    {
        INT32 a = 0;
        // Digits are read until the first character Ascii_IsXDigit rejects, and lower case is
        // folded by subtracting 32. "1aF" gives 1, then 26, then 431, and text with no leading hex
        // digit gives 0.
        while (Ascii_IsXDigit(*s))
        {
            sbyte c = *s;
            byte b = (byte)(c >= 'a' && c <= 'z' ? c - 32 : c);
            // The shift drops high bits, so only the last eight hex digits of a longer run remain
            // in the result.
            a = a << 4;
            if (b >= '0' && b <= '9')
            {
                a = b + a - 48;
            }
            else if (b >= 'A' && b <= 'F')
            {
                a = b + a - 55;
            }

            s++;
        }

        return a;
    }

    internal static sbyte* strrstr(sbyte* text, sbyte* sub)
    {
        // A null or empty pattern or text returns null.
        if (sub == null || *sub == 0 || text == null || *text == 0)
        {
            return null;
        }

        sbyte* c = sub;
        do
        {
            c++;
        } while (*c != 0);

        // d is the pattern length, and b ends on the text's terminator. The scan starts d
        // characters before the end and moves back, so the last match is found first: "abcabc"
        // with "bc" starts at index 4 and matches there.
        int d = (int)(c - sub);
        sbyte* b = text;
        do
        {
            b++;
        } while (*b != 0);

        for (sbyte* a = b - d; a >= text; a--)
        {
            if (strncmp(a, sub, (uint)d) == 0)
            {
                return a;
            }
        }

        return null;
    }

    internal static StreamBase* AppendStringTo(StreamBase* @out, DString* s)
    {
        // Only the text pointer at slot 3 is passed; the stored length is not.
        WriteString(@out, (sbyte*)*((INT32*)s + 3));
        return @out;
    }

    internal static StreamBase* AppendWideStringTo(StreamBase* @out, DWString* ws)
    {
        // The character count is shifted left by one into a byte count at two bytes per char, so
        // 10 characters write 20 bytes.
        WriteWString(@out, (char*)*(INT32*)ws, (UINT32)(*((INT32*)ws + 1) << 1));
        return @out;
    }

    internal static INT32 GetWideBufferSize(INT32 wchars)
    {
        // Allows five bytes per character plus 12, so 10 characters give 62.
        return wchars * 5 + 12;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsBlankString(sbyte* s, INT32 len)
    {
        // A negative len means the string is NUL-terminated, and its length is measured first.
        if (len < 0)
        {
            sbyte* b = s;
            while (*b != 0)
            {
                b++;
            }

            len = (int)(b - s);
        }

        byte* f = (byte*)s;
        // Only space and bytes 9 to 13 (tab, line feed, vertical tab, form feed, carriage return)
        // count as blank. Any byte above 127 fails, and a zero length returns true.
        for (INT32 d = 0; d < len; d++)
        {
            byte c = *f;
            f++;
            if (c > 127u)
            {
                return false;
            }

            if (c != 32u && (c < 9 || c > 13))
            {
                return false;
            }
        }

        return true;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool StartsWithIgnoreCase(DString* a, sbyte* s, [MarshalAs(UnmanagedType.U1)] bool bSkipSpaces)
    {
        sbyte* b = (sbyte*)*((INT32*)a + 3);
        // With bSkipSpaces, leading space and 9 to 13 bytes are skipped before the compare.
        if (bSkipSpaces)
        {
            while (*b != 0)
            {
                sbyte d = *b;
                if (d != 32 && (d < 9 || d > 13))
                {
                    break;
                }

                b++;
            }
        }

        sbyte* c = s;
        while (*c != 0)
        {
            c++;
        }

        INT32 i = (int)(c - s);
        // Only as many characters as s holds are compared, case-insensitively, so an empty s
        // always matches.
        return _strnicmp(b, s, (uint)i) == 0;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool EndsWithIgnoreCase(DString* a, sbyte* s)
    {
        sbyte* b = s;
        while (*b != 0)
        {
            b++;
        }

        INT32 d = (int)(b - s);
        // c is a's length (slot 1), and the compare starts d bytes before the end of its text.
        // "report.TXT" ends with ".txt": length 10, d 4, compare from index 6. An s longer than a
        // returns false.
        int c = *((INT32*)a + 1);
        if (d > c)
        {
            return false;
        }

        return _stricmp((sbyte*)*((INT32*)a + 3) - d + c, s) == 0;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool ContainsWideSubstring(char* s, char* toFind)
    {
        // Only the last m characters of s are compared with toFind, case-sensitively, so the
        // result is true only when s ends with toFind. "data.xml" with ".xml" compares from index
        // 4 and returns true, and an empty toFind returns true.
        char* f = toFind;
        while (*f != 0)
        {
            f++;
        }

        INT32 m = (int)(f - toFind);
        char* d = s;
        while (*d != 0)
        {
            d++;
        }

        INT32 l = (int)(d - s);
        if (m > l)
        {
            return false;
        }

        char* i = s + (l - m);
        char* c = toFind;
        while (true)
        {
            if (*i != *c)
            {
                return false;
            }

            if (*i == 0)
            {
                return true;
            }

            i++;
            c++;
        }
    }

    internal static DString* AssignStringIfDifferent(DString* a, DString* other)
    {
        // The text pointers at slot 3 are compared, not the contents, so assigning a string to
        // itself, or between two strings sharing one buffer, skips the copy.
        if (*((INT32*)a + 3) != *((INT32*)other + 3))
        {
            AssignStringFrom(a, other);
        }

        return a;
    }

    internal static void UpperCaseString(DString* a)
    {
        // Uppercases the text in place, passing capacity plus 1 as the buffer size.
        _strupr_s((sbyte*)*((INT32*)a + 3), (UINT32)(*((INT32*)a + 2) + 1));
    }
}
