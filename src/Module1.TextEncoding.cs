/*
 * Low-level helpers that read and write native structures through fixed byte offsets, with
 * pointers kept as 32-bit ints. They cover character work: UTF-32 and single code points to UTF-8,
 * surrogate pair decoding, XML character validity, hex parsing, and byte/UTF-16 narrowing and
 * widening. A string builder stages text in an embedded DString at offset 184 and passes it on in
 * 1000-byte blocks through BuilderFlush and BuilderAppendLarge. Growable arrays share one capacity
 * rule (double, then round to 1024, 2048 or 4096 past 512), seen in GrowSize and StringBufReserve.
 * Arena helpers carve aligned spans from a memory block and track block tables in holders whose
 * pointer sits at offset 0 and owned flag at offset 4.
 */
using System.Runtime.InteropServices;

internal unsafe partial class Module1
{
    /// <summary>
    /// Returns the address of element i. In range (count at offset 8), it is the buffer at offset
    /// 12 plus i*4. Out of range, a nonzero int at offset 20 selects the field at offset 16 as the
    /// returned slot; otherwise evm(a, i) is called and the buffer start is returned.
    /// </summary>
    internal static int** PtrArrayElement(ml* a, int i)
    {
        int inRange;
        if (i >= 0 && i < *(int*)((byte*)a + 8))
        {
            inRange = 1;
        }
        else
        {
            inRange = 0;
        }
        if ((byte)inRange != 0)
        {
            return (int**)((byte*)(i * 4) + (long)(*(int*)((byte*)a + 12)));
        }
        if (*(int*)((byte*)a + 20) != 0)
        {
            return (int**)((byte*)a + 16);
        }
        evm(a, i);
        return (int**)(*(int*)((byte*)a + 12));
    }

    /// <summary>
    /// Reads the DString's length (offset 24) and text pointer (offset 32) and routes them like the
    /// other appends. Under 1000 bytes they are added to the staging DString at offset 184 and
    /// flushed; otherwise BuilderAppendLarge splits them. The flush result is dropped and a is
    /// returned for chaining.
    /// </summary>
    internal static DStringBuilder* BuilderAppend(DStringBuilder* a, DString* s)
    {
        int length = *(int*)((byte*)s + 24);
        sbyte* text = (sbyte*)(*(int*)((byte*)s + 32));
        if (length < 1000)
        {
            dve((DString*)((byte*)a + 184), text, length);
            BuilderFlush(a);
        }
        else
        {
            BuilderAppendLarge(a, text, length);
        }
        return a;
    }

    /// <summary>
    /// Formats v in base 16 into the struct's own first 64 bytes; if conversion fails, I32_to_A
    /// leaves an empty string there.
    /// </summary>
    internal static HexNum* HexNumInit(HexNum* a, int v)
    {
        I32_to_A(v, (sbyte*)a, 64, 16);
        return a;
    }

    /// <summary>
    /// Rebuilds a code point from a high and a low surrogate: the low 10 bits of each are joined,
    /// and the added 64*1024 supplies the supplementary base. Example: 0xD83D and 0xDE00 give (61 +
    /// 64) * 1024 + 512 = 128512 (0x1F600). No check is made that the inputs really are surrogates.
    /// </summary>
    internal static int DecodeSurrogatePair(uint first, uint second)
    {
        return (((int)first & 1023) + 64) * 1024 + ((int)second & 1023);
    }

    /// <summary>
    /// Offset 0 holds the current position and offset 4 the end, so this is the byte count left;
    /// HasMore compares the same two fields as unsigned values.
    /// </summary>
    internal static int Utf8IteratorRemaining(Utf8Iterator32* a)
    {
        return *(int*)((byte*)a + 4) - *(int*)a;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool Utf8IteratorHasMore(Utf8Iterator32* a)
    {
        return (byte)(((uint)(*(int*)a) < (uint)(*(int*)((byte*)a + 4))) ? 1u : 0u) != 0;
    }

    internal static sbyte* Utf8IteratorPosition(Utf8Iterator32* a)
    {
        return (sbyte*)(*(int*)a);
    }

    /// <summary>
    /// The end is stored as s + aLen, so the range excludes any terminator, and zero bytes inside
    /// the length are covered.
    /// </summary>
    internal static void Utf8IteratorSet(Utf8Iterator32* a, sbyte* s, int aLen)
    {
        *(int*)a = (int)s;
        *(int*)((byte*)a + 4) = (int)(s + aLen);
    }

    /// <summary>
    /// Clears both fields, then measures s up to its first zero byte and sets the range to [s, s +
    /// length). An empty string gives equal positions, so HasMore is false at once.
    /// </summary>
    internal static Utf8Iterator32* Utf8IteratorInit(Utf8Iterator32* a, sbyte* s)
    {
        *(int*)a = 0;
        *(int*)((byte*)a + 4) = 0;
        sbyte* end = s;
        if (*s != 0)
        {
            do
            {
                end++;
            }
            while (*end != 0);
        }
        int length = (int)end - (int)s;
        *(int*)a = (int)s;
        *(int*)((byte*)a + 4) = length + (int)s;
        return a;
    }

    /// <summary>
    /// Base-10 counterpart of HexNumInit, writing v as unsigned text into the first 64 bytes.
    /// </summary>
    internal static NumImage* NumImageInit(NumImage* a, uint v)
    {
        U32_to_A(v, (sbyte*)a, 64, 10);
        return a;
    }

    /// <summary>
    /// Adds one byte to the staging DString, then flushes once the staged text reaches 1000 bytes.
    /// </summary>
    internal static void BuilderAppendChar(DStringBuilder* a, sbyte c)
    {
        dtp((DString*)((byte*)a + 184), c);
        BuilderFlush(a);
    }

    /// <summary>
    /// Encodes each code point by range: below 128 one byte, below 2048 two, below 65536 three,
    /// below 1114112 four. Values at or above 1114112 produce nothing and are skipped. Surrogate
    /// values are encoded as three bytes without a check. Example: 0x20AC gives 0xE2, 0x82, 0xAC.
    /// </summary>
    internal static void AppendUtf32AsUtf8(DString* dest, uint* source, int sourceLen)
    {
        int index = 0;
        if (0 < sourceLen)
        {
            do
            {
                uint ch = source[index];
                if (ch < 128)
                {
                    dtp(dest, (sbyte)(byte)ch);
                }
                else if (ch < 2048)
                {
                    dtp(dest, (sbyte)(byte)((ch >> 6) | 0xC0u));
                    dtp(dest, (sbyte)(byte)((ch & 0x3Fu) | 0x80u));
                }
                else if (ch < 65536)
                {
                    dtp(dest, (sbyte)(byte)((ch >> 12) | 0xE0u));
                    dtp(dest, (sbyte)(byte)(((ch >> 6) & 0x3Fu) | 0x80u));
                    dtp(dest, (sbyte)(byte)((ch & 0x3Fu) | 0x80u));
                }
                else if (ch < 1114112)
                {
                    dtp(dest, (sbyte)(byte)((ch >> 18) | 0xF0u));
                    dtp(dest, (sbyte)(byte)(((ch >> 12) & 0x3Fu) | 0x80u));
                    dtp(dest, (sbyte)(byte)(((ch >> 6) & 0x3Fu) | 0x80u));
                    dtp(dest, (sbyte)(byte)((ch & 0x3Fu) | 0x80u));
                }
                index++;
            }
            while (index < sourceLen);
        }
    }

    /// <summary>
    /// Accepts tab, line feed, carriage return, 32 to 126, 133, and 160 to 65533 except the
    /// surrogate range 55296 to 57343. Everything else is rejected, including negatives, 127 to 159
    /// apart from 133, and 65534 and 65535.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsValidXmlChar(int ch)
    {
        if (ch > 65533)
        {
            return false;
        }
        if (ch > 159)
        {
            int notSurrogate;
            // Subtracting and then comparing as unsigned puts only 55296 to 57343 at or under
            // 2047, so one test covers both ends of the surrogate range.
            if ((uint)(ch - 55296) > 2047u)
            {
                notSurrogate = 1;
            }
            else
            {
                notSurrogate = 0;
            }
            return (byte)notSurrogate != 0;
        }
        if (ch >= 127)
        {
            return (byte)((ch == 133) ? 1u : 0u) != 0;
        }
        if (ch >= 32)
        {
            return true;
        }
        int allowed;
        switch (ch)
        {
            default:
                allowed = 0;
                break;
            case 9:
            case 10:
            case 13:
                allowed = 1;
                break;
        }
        return (byte)allowed != 0;
    }

    /// <summary>
    /// Code points under 65536 are narrowed to ushort and checked by IsValidXmlChar. Higher values
    /// pass when below 1114111, so 65536 through 1114110 are accepted.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsValidXmlChar32(int ch)
    {
        if (ch < 65536)
        {
            return IsValidXmlChar((ushort)ch);
        }
        return (byte)((ch < 1114111) ? 1u : 0u) != 0;
    }

    internal static int StringBufLength(lw* a)
    {
        return *(int*)((byte*)a + 4);
    }

    /// <summary>
    /// The unsigned subtraction wraps values below 55296 to large numbers, so only 55296 to 57343
    /// count as surrogates.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsSurrogate(uint ch)
    {
        int result;
        if (ch - 55296 > 2047)
        {
            result = 0;
        }
        else
        {
            result = 1;
        }
        return (byte)result != 0;
    }

    /// <summary>
    /// Same wrap test limited to the first 1024 values, 55296 to 56319.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsHighSurrogate(uint ch)
    {
        int result;
        if (ch - 55296 > 1023)
        {
            result = 0;
        }
        else
        {
            result = 1;
        }
        return (byte)result != 0;
    }

    /// <summary>
    /// Classifies a UTF-8 lead byte by its value and returns how many continuation bytes follow. It
    /// also writes the offset constant paired with that length into *offset. Bytes under 192,
    /// including stray continuation bytes 128 to 191, give 0 with an offset of 0.
    /// </summary>
    internal static int Utf8TrailingByteCount(byte ch, uint* offset)
    {
        if (ch < 192)
        {
            *(int*)offset = 0;
            return 0;
        }
        if (ch < 224)
        {
            *(int*)offset = 12416;
            return 1;
        }
        if (ch < 240)
        {
            *(int*)offset = 925824;
            return 2;
        }
        if (ch < 248)
        {
            *(int*)offset = 63447168;
            return 3;
        }
        // Lead bytes 248 to 251 count as 5-byte forms and 252 and above as 6-byte forms, matching
        // the older UTF-8 scheme; the offsets for these wrap into negative ints on purpose.
        if (ch < 252)
        {
            *(int*)offset = -100130688;
            return 4;
        }
        *(int*)offset = -2113396608;
        return 5;
    }

    /// <summary>
    /// Same length table without the offset: 192–223 give 1, 224–239 give 2, 240–247 give 3,
    /// 248–251 give 4, and 252 and above give 5. Example: 0xE2 (226) gives 2.
    /// </summary>
    internal static int Utf8TrailingByteCount(byte ch)
    {
        if (ch < 192)
        {
            return 0;
        }
        if (ch < 224)
        {
            return 1;
        }
        if (ch < 240)
        {
            return 2;
        }
        if (ch < 248)
        {
            return 3;
        }
        int result;
        if (ch >= 252)
        {
            result = 5;
        }
        else
        {
            result = 4;
        }
        return result;
    }

    /// <summary>
    /// Unsigned wrap test for 56320 to 57343.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsLowSurrogate(uint ch)
    {
        int result;
        if (ch - 56320 > 1023)
        {
            result = 0;
        }
        else
        {
            result = 1;
        }
        return (byte)result != 0;
    }

    /// <summary>
    /// char overload of the surrogate-pair decode, with identical arithmetic.
    /// </summary>
    internal static int DecodeSurrogatePair([MarshalAs(UnmanagedType.U2)] char first, [MarshalAs(UnmanagedType.U2)] char second)
    {
        return (((int)first & 1023) + 64) * 1024 + (second & 1023);
    }

    /// <summary>
    /// Calls eoh(a) before overwriting the fields. It then stores the external buffer pointer, its
    /// element count, and whether it should be deleted; pData is kept as given.
    /// </summary>
    internal static void UintArrayAttach(lv* a, uint* pData, int aCount, [MarshalAs(UnmanagedType.U1)] bool shouldDelete)
    {
        eoh(a);
        *(int*)((byte*)a + 12) = (int)pData;
        *(int*)((byte*)a + 8) = aCount;
        *(bool*)((byte*)a + 16) = shouldDelete;
    }

    /// <summary>
    /// Grows only when the capacity (offset 8) is not larger than newLen, which leaves room for a
    /// terminator. A zero capacity takes newLen as is. Otherwise the size is at least double the
    /// old capacity, and sizes past 512 round up to 1024, 2048 or 4096. Example: capacity 300 and
    /// newLen 400 give 600, which rounds to 1024. The field at offset 12 is then passed to ewr with
    /// newLen + 1 and the current length (offset 4) + 1, and exm(a) follows.
    /// </summary>
    internal static void StringBufReserve(lw* a, int newLen)
    {
        int newCapacity;
        int capacity = *(int*)((byte*)a + 8);
        if (capacity <= newLen)
        {
            newCapacity = newLen;
            int oldCapacity = capacity;
            if (oldCapacity > 0)
            {
                int doubled = oldCapacity * 2;
                int larger = ((newLen < doubled) ? doubled : newLen);
                newCapacity = larger;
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
            *(int*)((byte*)a + 8) = newCapacity;
            ewr((lv*)((byte*)a + 12), newLen + 1, *(int*)((byte*)a + 4) + 1);
            exm(a);
        }
    }

    /// <summary>
    /// Measures s to its first zero byte, then passes the text, length and replacement value to
    /// ewu.
    /// </summary>
    internal static void Char32StringSetUtf8(Char32String* a, sbyte* s, uint invalidChar)
    {
        sbyte* end = s;
        if (*s != 0)
        {
            do
            {
                end++;
            }
            while (*end != 0);
        }
        int length = (int)end - (int)s;
        ewu(a, s, length, invalidChar);
    }

    /// <summary>
    /// Passes name, then value, then name again to eun, eur and euo, in that order.
    /// </summary>
    internal static void XmlMakerAddField(CXmlMaker* a, sbyte* name, sbyte* value)
    {
        eun(a, name);
        eur(a, value);
        euo(a, name);
    }

    /// <summary>
    /// A negative len means s is zero-terminated and is measured first. Returns false at the first
    /// byte above 127 or equal to 27 (escape); an empty range returns true.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool strIsLowChars(byte* s, int len)
    {
        byte* end;
        if (len < 0)
        {
            end = s;
            if (*(sbyte*)s != 0)
            {
                do
                {
                    end++;
                }
                while (*(sbyte*)end != 0);
            }
            len = (int)end - (int)s;
        }
        int index = 0;
        if (0 < len)
        {
            do
            {
                byte b = *s;
                if (b > 127u || b == 27)
                {
                    return false;
                }
                s++;
                index++;
            }
            while (index < len);
        }
        return true;
    }

    /// <summary>
    /// Reinterprets the signed pointer so both overloads share one test.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool strIsLowChars(sbyte* s, int len)
    {
        return strIsLowChars((byte*)s, len);
    }

    /// <summary>
    /// Walks [text, text + length) using offsets 32 and 24, so zero bytes inside the length can be
    /// replaced while the byte past the end is untouched. The from == 0 branch runs the same loop
    /// as the general one.
    /// </summary>
    internal static void DStringReplaceChar(DString* a, sbyte from, sbyte to)
    {
        int start = *(int*)((byte*)a + 32);
        sbyte* end = (sbyte*)(start + *(int*)((byte*)a + 24));
        if (from == 0)
        {
            sbyte* p = (sbyte*)start;
            if ((ulong)p < (ulong)end)
            {
                do
                {
                    if (*p == 0)
                    {
                        *p = to;
                    }
                    p++;
                }
                while ((ulong)p < (ulong)end);
            }
        }
        else
        {
            sbyte* p = (sbyte*)start;
            if ((ulong)p < (ulong)end)
            {
                do
                {
                    if (*p == from)
                    {
                        *p = to;
                    }
                    p++;
                }
                while ((ulong)p < (ulong)end);
            }
        }
    }

    /// <summary>
    /// ASCII letters only: 65–90, or 97–122, the second range tested with one unsigned subtraction.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool Ascii_IsAlpha(int c)
    {
        int result;
        if ((c >= 65 && c <= 90) || (uint)(c - 97) <= 25u)
        {
            result = 1;
        }
        else
        {
            result = 0;
        }
        return (byte)result != 0;
    }

    /// <summary>
    /// StringSegArray is read through the HashNodeSegArray slot lookup, so the two are used with
    /// one segment layout.
    /// </summary>
    internal static sbyte** StringArrayItem(StringSegArray* a, int i)
    {
        return (sbyte**)HashNodeSegArraySlot((HashNodeSegArray*)a, i);
    }

    /// <summary>
    /// Returns a for chaining; the flush result is dropped.
    /// </summary>
    internal static DStringBuilder* BuilderAppend(DStringBuilder* a, sbyte c)
    {
        dtp((DString*)((byte*)a + 184), c);
        BuilderFlush(a);
        return a;
    }

    internal static void UintArrayInit(lv* a)
    {
        *(int*)((byte*)a + 8) = 0;
        *(int*)((byte*)a + 12) = 0;
        *(sbyte*)((byte*)a + 16) = 0;
    }

    /// <summary>
    /// Returns newSize untouched when oldSize is 0 or less. Otherwise the size is max(newSize, 2 *
    /// oldSize); past 512 it snaps to 1024, to 2048, or to 4096 for 2048–4095, and sizes from 4096
    /// pass unchanged. Example: oldSize 1500 and newSize 1600 give 3000, which becomes 4096.
    /// </summary>
    internal static int GrowSize(int oldSize, int newSize)
    {
        if (oldSize > 0)
        {
            int doubled = oldSize * 2;
            int larger = ((newSize < doubled) ? doubled : newSize);
            newSize = larger;
            if (newSize > 512)
            {
                if (newSize < 1024)
                {
                    newSize = 1024;
                }
                else if (newSize < 2048)
                {
                    newSize = 2048;
                }
                else
                {
                    int rounded;
                    if (newSize >= 4096)
                    {
                        rounded = newSize;
                    }
                    else
                    {
                        rounded = 4096;
                    }
                    newSize = rounded;
                }
            }
        }
        return newSize;
    }

    internal static uint* UintArrayData(lv* a)
    {
        return (uint*)(*(int*)((byte*)a + 12));
    }

    internal static int UintArrayCount(lv* a)
    {
        return *(int*)((byte*)a + 8);
    }

    /// <summary>
    /// The staging DString's length sits at offset 208 and its text pointer at 216 (its own offsets
    /// 24 and 32). While 1000 or more bytes are staged, the buffer start goes to exu, and fcc is
    /// called on the staging string with 0 and 1000. The loop ends only once the staged length
    /// drops under 1000. A false from exu stops the loop at once and is returned.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool BuilderFlush(DStringBuilder* a)
    {
        if (*(int*)((byte*)a + 208) >= 1000)
        {
            DStringBuilder* bufferField = (DStringBuilder*)((byte*)a + 216);
            do
            {
                sbyte* pString = (sbyte*)(*(int*)bufferField);
                if (!exu(a, pString))
                {
                    return false;
                }
                fcc((DString*)((byte*)a + 184), 0, 1000);
            }
            while (*(int*)((byte*)a + 208) >= 1000);
        }
        return true;
    }

    /// <summary>
    /// Offset 0 holds the next free address and offset 4 the bytes left; the mask step needs a
    /// power-of-two alignment. Example: with next free 0x1003 and alignment 8, 0x1003 &amp; 7 is 3,
    /// so the padding is 5, the block advances by 5 + bytes, and 0x1008 is returned. When padding
    /// plus bytes exceeds the space left, the block is unchanged and null is returned.
    /// </summary>
    internal static sbyte* MemBlockAllocAligned(Arenas.CMemAllocatorMT.MemBlock* a, int bytes, int alignment)
    {
        sbyte* result;
        uint current = (uint)(*(int*)a);
        uint padding = (uint)(alignment - 1) & current;
        if (padding != 0)
        {
            padding = (uint)alignment - padding;
        }
        int needed = (int)padding + bytes;
        int available = *(int*)((byte*)a + 4);
        if (needed <= available)
        {
            *(int*)a = (int)current + needed;
            *(int*)((byte*)a + 4) = available - needed;
            result = (sbyte*)current;
        }
        else
        {
            result = (sbyte*)0;
        }
        sbyte* aligned = result;
        if (result != (sbyte*)0)
        {
            aligned += padding;
        }
        return aligned;
    }

    /// <summary>
    /// A null s or zero len returns null without allocating. A positive alignment uses exr,
    /// otherwise eps. The bytes are copied only when an allocation came back, so a failed
    /// allocation yields null.
    /// </summary>
    internal static sbyte* AllocatorCopyBytes(Arenas.CMemAllocatorMT* a, sbyte* s, int len, int alignment)
    {
        if (s != null && len != 0)
        {
            sbyte* copy;
            if (alignment > 0)
            {
                copy = exr(a, len, alignment);
            }
            else
            {
                copy = eps(a, len);
            }
            if (copy != null)
            {
                memmove(copy, s, (uint)len);
            }
            return copy;
        }
        return (sbyte*)0;
    }

    /// <summary>
    /// Starts by flushing anything already staged. While 1000 or more bytes remain: if text is
    /// staged, only enough to fill it to 1000 is appended and flushed; with nothing staged, 1000
    /// bytes go straight from s to exu without being copied. The tail under 1000 is staged and
    /// flushed. Example: with 300 staged and len 2500, 700 bytes fill the stage; if that flush
    /// empties it, one direct block of 1000 goes out and 800 are staged.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool BuilderAppendLarge(DStringBuilder* a, sbyte* s, int len)
    {
        BuilderFlush(a);
        if (len >= 1000)
        {
            int* pendingLength = (int*)((byte*)a + 208);
            do
            {
                int pending = *pendingLength;
                if (pending > 0)
                {
                    int chunk = 1000 - pending;
                    bool ok;
                    if (chunk < 1000)
                    {
                        dve((DString*)((byte*)a + 184), s, chunk);
                        ok = BuilderFlush(a);
                    }
                    else
                    {
                        ok = BuilderAppendLarge(a, s, chunk);
                    }
                    if (!ok)
                    {
                        return false;
                    }
                    s += chunk;
                    len -= chunk;
                }
                else
                {
                    if (!exu(a, s))
                    {
                        return false;
                    }
                    s += 1000;
                    len -= 1000;
                }
            }
            while (len >= 1000);
        }
        dve((DString*)((byte*)a + 184), s, len);
        return BuilderFlush(a);
    }

    /// <summary>
    /// Same size split as the BuilderAppend overloads, but it returns the flush or large-append
    /// result.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool BuilderAppendBytes(DStringBuilder* a, sbyte* s, int len)
    {
        if (len < 1000)
        {
            dve((DString*)((byte*)a + 184), s, len);
            return BuilderFlush(a);
        }
        return BuilderAppendLarge(a, s, len);
    }

    /// <summary>
    /// Measures s to its terminator, then stages or splits it at the 1000-byte threshold; the
    /// result is ignored and a is returned for chaining.
    /// </summary>
    internal static DStringBuilder* BuilderAppend(DStringBuilder* a, sbyte* s)
    {
        sbyte* end = s;
        if (*s != 0)
        {
            do
            {
                end++;
            }
            while (*end != 0);
        }
        int length = (int)end - (int)s;
        if (length < 1000)
        {
            dve((DString*)((byte*)a + 184), s, length);
            BuilderFlush(a);
        }
        else
        {
            BuilderAppendLarge(a, s, length);
        }
        return a;
    }

    /// <summary>
    /// Compares as unsigned, so a negative a becomes a large value and b wins. Example: min(-1, 10)
    /// gives 10.
    /// </summary>
    internal static uint min(int a, uint b)
    {
        uint result;
        if ((uint)a >= b)
        {
            result = b;
        }
        else
        {
            result = (uint)a;
        }
        return result;
    }

    /// <summary>
    /// Skips self-assignment, so exz is never given the same array on both sides.
    /// </summary>
    internal static IntArray* IntArrayAssign(IntArray* a, IntArray* other)
    {
        if (a != other)
        {
            exz(a, other);
        }
        return a;
    }

    internal static CXmlReader.FieldSet* FieldSetInit(CXmlReader.FieldSet* a)
    {
        faf((IntArray*)a, 32);
        return a;
    }

    /// <summary>
    /// Count is at offset 4 and the buffer at offset 8; an out-of-range index reads the fallback
    /// int at offset 12 instead of failing.
    /// </summary>
    internal static int FieldSetItem(CXmlReader.FieldSet* a, int i)
    {
        int* item = (!(i >= 0 && i < *(int*)((byte*)a + 4))) ? ((int*)((byte*)a + 12)) : ((int*)((byte*)(i * 4) + (long)(*(int*)((byte*)a + 8))));
        return *item;
    }

    /// <summary>
    /// Copies both ints; SelectionInit(a, other) does the same.
    /// </summary>
    internal static CXmlReader.Selection* SelectionAssign(CXmlReader.Selection* a, CXmlReader.Selection* other)
    {
        *(int*)a = *(int*)other;
        *(int*)((byte*)a + 4) = *(int*)((byte*)other + 4);
        return a;
    }

    internal static CXmlReader.Selection* SelectionInit(CXmlReader.Selection* a, CXmlReader.Selection* other)
    {
        *(int*)a = *(int*)other;
        *(int*)((byte*)a + 4) = *(int*)((byte*)other + 4);
        return a;
    }

    /// <summary>
    /// Default selection: 0 at offset 0 and -1 at offset 4.
    /// </summary>
    internal static CXmlReader.Selection* SelectionInit(CXmlReader.Selection* a)
    {
        *(int*)a = 0;
        *(int*)((byte*)a + 4) = -1;
        return a;
    }

    /// <summary>
    /// Writes the UTF-8 form of wc plus a zero terminator, so len must exceed the byte count: more
    /// than 1 for ASCII and more than 4 for four-byte forms. Returns false when the buffer is too
    /// small or wc is 1114112 or more. Example: 233 with len 3 writes 0xC3, 0xA9, 0. A buffer too
    /// short for a small value fails every later test too, since each needs more room.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool EncodeUtf8Char(sbyte* dest, int len, int wc)
    {
        if (wc < 128 && len > 1)
        {
            *dest = (sbyte)wc;
            *(dest + 1) = 0;
            return true;
        }
        if (wc < 2048 && len > 2)
        {
            *dest = (sbyte)((wc >> 6) | 0xC0);
            dest++;
            *dest = (sbyte)((wc & 0x3F) | 0x80);
            *(dest + 1) = 0;
            return true;
        }
        if (wc < 65536 && len > 3)
        {
            *dest = (sbyte)((wc >> 12) | 0xE0);
            dest++;
            *dest = (sbyte)(((wc >> 6) & 0x3F) | 0x80);
            dest++;
            *dest = (sbyte)((wc & 0x3F) | 0x80);
            *(dest + 1) = 0;
            return true;
        }
        if (wc < 1114112 && len > 4)
        {
            *dest = (sbyte)((wc >> 18) | 0xF0);
            dest++;
            *dest = (sbyte)(((wc >> 12) & 0x3F) | 0x80);
            dest++;
            *dest = (sbyte)(((wc >> 6) & 0x3F) | 0x80);
            dest++;
            *dest = (sbyte)((wc & 0x3F) | 0x80);
            *(dest + 1) = 0;
            return true;
        }
        return false;
    }

    internal static int XmlReaderCurrentId(CXmlReader* a)
    {
        return *(int*)((byte*)a + 184);
    }

    /// <summary>
    /// Passes the filename's text pointer at offset 32 to IsWebType.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool FilenameIsWebType(DFilename* a)
    {
        return IsWebType((sbyte*)(*(int*)((byte*)a + 32)));
    }

    /// <summary>
    /// Compares only strlen(t) bytes of s with t; an empty t gives a count of 0, so any s matches.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool StrStartsWith(sbyte* s, sbyte* t)
    {
        sbyte* end = t;
        if (*t != 0)
        {
            do
            {
                end++;
            }
            while (*end != 0);
        }
        int count = (int)end - (int)t;
        return (byte)((strncmp(s, t, (uint)count) == 0) ? 1u : 0u) != 0;
    }

    /// <summary>
    /// DString form: the text pointer at offset 32 is compared over s's length.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool StrStartsWith(DString* a, sbyte* s)
    {
        sbyte* text = (sbyte*)(*(int*)((byte*)a + 32));
        sbyte* end = s;
        if (*s != 0)
        {
            do
            {
                end++;
            }
            while (*end != 0);
        }
        int count = (int)end - (int)s;
        return (byte)((strncmp(text, s, (uint)count) == 0) ? 1u : 0u) != 0;
    }

    /// <summary>
    /// The count sits at offset 52. Reserving first makes sure the slot for count - 1 exists before
    /// the pointer in *v is stored there as a 32-bit int.
    /// </summary>
    internal static void StringArrayAppend(StringSegArray* a, sbyte** v)
    {
        StringArrayReserve(a, *(int*)((byte*)a + 52) + 1);
        *(int*)((byte*)a + 52) = *(int*)((byte*)a + 52) + 1;
        int count = *(int*)((byte*)a + 52);
        *(int*)HashNodeSegArraySlot((HashNodeSegArray*)a, count - 1) = *(int*)v;
    }

    /// <summary>
    /// Returns null when a or b is null or empty. Otherwise _strnicmp is tried over b's length at
    /// each position of a up to a's terminator, and the first match inside a is returned.
    /// </summary>
    internal static sbyte* stristr(sbyte* a, sbyte* b)
    {
        if (b != null && *b != 0 && a != null && *a != 0)
        {
            sbyte* end = b;
            do
            {
                end++;
            }
            while (*end != 0);
            int length = (int)end - (int)b;
            do
            {
                if (_strnicmp(a, b, (uint)length) == 0)
                {
                    return a;
                }
                a++;
            }
            while (*a != 0);
        }
        return (sbyte*)0;
    }

    internal static void IntArrayRelease(IntArray* a)
    {
        IntArrayFree(a);
    }

    /// <summary>
    /// In range (count at offset 4), returns the slot at buffer (offset 8) + i*4. Otherwise it
    /// returns the address of the fallback int at offset 12, so writes through a bad index land
    /// there.
    /// </summary>
    internal static int* IntArrayItem(IntArray* a, int i)
    {
        if (i >= 0 && i < *(int*)((byte*)a + 4))
        {
            return (int*)((byte*)(i * 4) + (long)(*(int*)((byte*)a + 8)));
        }
        return (int*)((byte*)a + 12);
    }

    internal static int StringTableCount(DStringTable* a)
    {
        return *(int*)((byte*)a + 108);
    }

    /// <summary>
    /// Zeroes the next-free address and bytes-left fields, so MemBlockAllocAligned returns null
    /// until they are set.
    /// </summary>
    internal static Arenas.CMemAllocatorMT.MemBlock* MemBlockInit(Arenas.CMemAllocatorMT.MemBlock* a)
    {
        *(int*)a = 0;
        *(int*)((byte*)a + 4) = 0;
        return a;
    }

    /// <summary>
    /// Clears the owned flag at offset 4 and the table pointer at offset 0.
    /// </summary>
    internal static void BlockTableHolderInit(mc* a)
    {
        *(sbyte*)((byte*)a + 4) = 0;
        *(int*)a = 0;
    }

    /// <summary>
    /// Clears both fields before erc(a) runs, then stores p and sets the owned flag exactly when p
    /// is non-null.
    /// </summary>
    internal static mc* BlockTableHolderInit(mc* a, MemAllocator.CAllocatedBlockTable* p)
    {
        *(sbyte*)((byte*)a + 4) = 0;
        *(int*)a = 0;
        erc(a);
        *(int*)a = (int)p;
        int owned;
        if (p == (MemAllocator.CAllocatedBlockTable*)0)
        {
            owned = 0;
        }
        else
        {
            owned = 1;
        }
        *(sbyte*)((byte*)a + 4) = (sbyte)(byte)owned;
        return a;
    }

    /// <summary>
    /// Does nothing when p is already held. Otherwise erc(a) is called, then p is stored with the
    /// owned flag set for a non-null p.
    /// </summary>
    internal static mc* BlockTableHolderAssign(mc* a, MemAllocator.CAllocatedBlockTable* p)
    {
        if ((int)p != *(int*)a)
        {
            erc(a);
            erc(a);
            *(int*)a = (int)p;
            int owned;
            if (p == (MemAllocator.CAllocatedBlockTable*)0)
            {
                owned = 0;
            }
            else
            {
                owned = 1;
            }
            *(sbyte*)((byte*)a + 4) = (sbyte)(byte)owned;
        }
        return a;
    }

    /// <summary>
    /// Hands back the held table and clears the pointer and the owned flag, so the holder no longer
    /// refers to it.
    /// </summary>
    internal static MemAllocator.CAllocatedBlockTable* BlockTableHolderDetach(mc* a)
    {
        int table = *(int*)a;
        *(int*)a = 0;
        *(sbyte*)((byte*)a + 4) = 0;
        return (MemAllocator.CAllocatedBlockTable*)table;
    }

    /// <summary>
    /// After erz(a), two tables from ezf(a) are placed in turn into the holders at offsets 40 and
    /// 48. This uses the same steps as BlockTableHolderAssign and skips a holder that already holds
    /// that table. The byte at offset 4 is cleared last.
    /// </summary>
    internal static void AllocatorReset(Arenas.CMemAllocatorMT* a)
    {
        erz(a);
        MemAllocator.CAllocatedBlockTable* firstTable = ezf(a);
        mc* firstHolder = (mc*)((byte*)a + 40);
        if ((int)firstTable != *(int*)firstHolder)
        {
            erc(firstHolder);
            erc(firstHolder);
            *(int*)firstHolder = (int)firstTable;
            int owned;
            if (firstTable == (MemAllocator.CAllocatedBlockTable*)0)
            {
                owned = 0;
            }
            else
            {
                owned = 1;
            }
            *(sbyte*)((byte*)firstHolder + 4) = (sbyte)(byte)owned;
        }
        MemAllocator.CAllocatedBlockTable* secondTable = ezf(a);
        mc* secondHolder = (mc*)((byte*)a + 48);
        if ((int)secondTable != *(int*)secondHolder)
        {
            erc(secondHolder);
            erc(secondHolder);
            *(int*)secondHolder = (int)secondTable;
            int owned;
            if (secondTable == (MemAllocator.CAllocatedBlockTable*)0)
            {
                owned = 0;
            }
            else
            {
                owned = 1;
            }
            *(sbyte*)((byte*)secondHolder + 4) = (sbyte)(byte)owned;
        }
        *(sbyte*)((byte*)a + 4) = 0;
    }

    internal static lz* AllocatorRefInit(lz* a, IAllocator* aAllocator)
    {
        *(int*)a = (int)aAllocator;
        return a;
    }

    /// <summary>
    /// Stores the pointer in *v into the fallback slot at offset 12, sets the flag at offset 16,
    /// and sets the count to 0. PtrPtrArrayItem returns that slot for out-of-range indexes.
    /// </summary>
    internal static void PtrPtrArrayInit(ly* a, sbyte*** v)
    {
        *(int*)((byte*)a + 12) = *(int*)v;
        *(sbyte*)((byte*)a + 16) = 1;
        *(int*)((byte*)a + 4) = 0;
    }

    /// <summary>
    /// Negative indexes are reported. Otherwise capacity is raised when the try-reserve fails, then
    /// the count is extended to i + 1, so the returned slot is always within the count.
    /// </summary>
    internal static sbyte*** PtrPtrArrayItemGrow(ly* a, int i)
    {
        // A bad index is reported, then the buffer start (offset 8) is returned.
        if (i < 0)
        {
            StringPtrArrayBadIndex((StringPtrArray*)a, i);
            return (sbyte***)(*(int*)((byte*)a + 8));
        }
        // Offset 0 is the reserved size checked here; offset 4 is the count checked below, so the
        // two are raised separately.
        if (i >= *(int*)a)
        {
            int size = i + 1;
            if (!StringPtrArrayTryReserve((StringPtrArray*)a, size))
            {
                StringPtrArrayGrow((StringPtrArray*)a, size);
            }
        }
        if (i >= *(int*)((byte*)a + 4))
        {
            StringPtrArraySetCount((StringPtrArray*)a, i + 1);
        }
        return (sbyte***)((byte*)(i * 4) + (long)(*(int*)((byte*)a + 8)));
    }

    /// <summary>
    /// Raises newSize to at least 2. When it exceeds the capacity at offset 44, the blocks needed
    /// are ceil(newSize / blockSize) minus the blocks held at offset 60. Example: block size 16,
    /// newSize 40 and one block held give 3 - 1 = 2 more. If the try-add fails, the fallback
    /// receives blockSize * blocksNeeded.
    /// </summary>
    internal static void StringArrayReserve(StringSegArray* a, int newSize)
    {
        int atLeastTwo;
        if (newSize >= 2)
        {
            atLeastTwo = newSize;
        }
        else
        {
            atLeastTwo = 2;
        }
        newSize = atLeastTwo;
        if (newSize > *(int*)((byte*)a + 44))
        {
            int blocksNeeded;
            int blockSize = *(int*)((byte*)a + 48);
            blocksNeeded = (newSize + blockSize - 1) / blockSize - *(int*)((byte*)a + 60);
            if (!HashNodeSegArrayTryAddBlocks((HashNodeSegArray*)a, blocksNeeded))
            {
                HashNodeSegArrayAddBlocks((HashNodeSegArray*)a, *(int*)((byte*)a + 48) * blocksNeeded);
            }
        }
    }

    /// <summary>
    /// Same lookup as IntArrayItem but for pointer slots; the fallback slot at offset 12 holds the
    /// value given to PtrPtrArrayInit.
    /// </summary>
    internal static sbyte*** PtrPtrArrayItem(ly* a, int i)
    {
        bool inRange = (byte)((i >= 0 && i < *(int*)((byte*)a + 4)) ? 1u : 0u) != 0;
        void* result;
        if (inRange)
        {
            result = (void*)((byte*)(i * 4) + (long)(*(int*)((byte*)a + 8)));
        }
        else
        {
            result = (void*)((byte*)a + 12);
        }
        return (sbyte***)result;
    }

    internal static void StringArrayRelease(StringSegArray* a)
    {
        HashNodeSegArrayTrim((HashNodeSegArray*)a, 0);
    }

    /// <summary>
    /// When the flag at offset 120 is set, the flag at 121 chooses between freeing items 0 through
    /// count - 1 and trimming to zero. The count at offset 52 is reset to 0 either way.
    /// </summary>
    internal static void StringArrayClear(StringSegArray* a)
    {
        if (*(bool*)((byte*)a + 120))
        {
            if (*(bool*)((byte*)a + 121))
            {
                StringArrayFreeRange(a, 0, *(int*)((byte*)a + 52) - 1);
            }
            else
            {
                HashNodeSegArrayTrim((HashNodeSegArray*)a, 0);
            }
        }
        *(int*)((byte*)a + 52) = 0;
    }

    /// <summary>
    /// Deletes the old buffer only when it is non-null, then installs tempNewArray and stores aSize
    /// at offset 0. The new buffer is deleted by a later replace.
    /// </summary>
    internal static void IntArrayReplaceBuffer(IntArray* a, int aSize, int* tempNewArray)
    {
        uint oldBuffer = (uint)(*(int*)((byte*)a + 8));
        if (oldBuffer != 0)
        {
            delete((void*)oldBuffer);
            *(int*)((byte*)a + 8) = 0;
        }
        *(int*)((byte*)a + 8) = (int)tempNewArray;
        *(int*)a = aSize;
    }

    /// <summary>
    /// Clears buf first so it holds an empty string if conversion fails; returns true only when
    /// _itoa_s reports 0.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool I32_to_A(int v, sbyte* buf, int bufSize, int radix)
    {
        *buf = 0;
        return (byte)((_itoa_s(v, buf, (uint)bufSize, radix) == 0) ? 1u : 0u) != 0;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool U32_to_A(uint v, sbyte* buf, int bufSize, int radix)
    {
        *buf = 0;
        return (byte)((_ultoa_s(v, buf, (uint)bufSize, radix) == 0) ? 1u : 0u) != 0;
    }

    /// <summary>
    /// Same pattern for 64-bit unsigned values, using _ui64toa_s.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool U64_to_A(ulong v, sbyte* buf, int bufSize, int radix)
    {
        *buf = 0;
        return (byte)((_ui64toa_s(v, buf, (uint)bufSize, radix) == 0) ? 1u : 0u) != 0;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool I64_to_A(long v, sbyte* buf, int bufSize, int radix)
    {
        *buf = 0;
        return (byte)((_i64toa_s(v, buf, (uint)bufSize, radix) == 0) ? 1u : 0u) != 0;
    }

    /// <summary>
    /// Returns the address of text stored inline at offset 12, not a pointer loaded from there.
    /// </summary>
    internal static sbyte* MathExceptionMessage(MathException* a)
    {
        return (sbyte*)((byte*)a + 12);
    }

    /// <summary>
    /// Parses hex digits until the first character Ascii_IsXDigit rejects, folding a–z to upper
    /// case through a byte wrap test. Each digit shifts the value left by 4 with no overflow check,
    /// so digits past the eighth push earlier ones out. Example: "1aG" gives 1, then 16 + 10 = 26,
    /// and stops at G.
    /// </summary>
    internal static int htoi(sbyte* s)
    {
        int value = 0;
        if (Ascii_IsXDigit(*s))
        {
            do
            {
                byte digit;
                sbyte ch = *s;
                sbyte upper;
                if ((byte)(ch + 159) <= 25u)
                {
                    upper = (sbyte)(ch - 32);
                }
                else
                {
                    upper = ch;
                }
                digit = (byte)upper;
                value <<= 4;
                if ((byte)(digit + 208) <= 9u)
                {
                    value += digit - 48;
                }
                else if ((byte)(digit + 191) <= 5u)
                {
                    value += digit - 55;
                }
                s++;
            }
            while (Ascii_IsXDigit(*s));
        }
        return value;
    }

    /// <summary>
    /// UTF-16 version of htoi, with the same folding and digit math on 16-bit chars.
    /// </summary>
    internal static int htoi_w(char* s)
    {
        int value = 0;
        if (Ascii_IsXDigit(*(ushort*)s))
        {
            do
            {
                char upper;
                char ch = (char)(*(ushort*)s);
                if ((ushort)(ch + 65439) <= 25u)
                {
                    upper = (char)(ch - 32);
                }
                else
                {
                    upper = ch;
                }
                value <<= 4;
                if ((ushort)(upper + 65488) <= 9u)
                {
                    value += upper - 48;
                }
                else if ((ushort)(upper + 65471) <= 5u)
                {
                    value += upper - 55;
                }
                s++;
            }
            while (Ascii_IsXDigit(*(ushort*)s));
        }
        return value;
    }

    /// <summary>
    /// A null or empty string counts as blank (1). Any character above space returns 0 right away.
    /// Below space, only tab through carriage return (9–13) are allowed; others return 0.
    /// </summary>
    internal static int wcsIsBlank(char* p)
    {
        if (p == null)
        {
            return 1;
        }
        char c = (char)(*(ushort*)p);
        while (c != 0)
        {
            if (c > ' ')
            {
                return 0;
            }
            int isSpace;
            if (c == ' ' || (uint)(c - 9) <= 4u)
            {
                isSpace = 1;
            }
            else
            {
                isSpace = 0;
            }
            if ((byte)isSpace == 0)
            {
                return 0;
            }
            p++;
            c = (char)(*(ushort*)p);
        }
        return 1;
    }

    /// <summary>
    /// cch counts UTF-16 chars, so the byte count is cch * 2; memmove allows overlapping ranges.
    /// </summary>
    internal static void wcsmove(char* dest, char* source, int cch)
    {
        memmove(dest, source, (uint)(cch * 2));
    }

    /// <summary>
    /// Widens each byte to a 16-bit char and keeps one slot for the terminator, so copying stops
    /// once buffSize is 1. Returns the chars copied, not counting the terminator. Example: "abcd"
    /// with buffSize 3 writes a, b, 0 and returns 2. With buffSize 0, nothing is written, not even
    /// a terminator.
    /// </summary>
    internal static int AsciiToUnicode(char* dest, sbyte* aSource, int buffSize)
    {
        int count = 0;
        byte* source = (byte*)aSource;
        if (*(byte*)aSource != 0)
        {
            do
            {
                if (buffSize <= 1)
                {
                    break;
                }
                *(short*)dest = *source;
                dest++;
                source++;
                buffSize = buffSize - 1;
                count++;
            }
            while (*source != 0);
        }
        if (buffSize > 0)
        {
            *(short*)dest = 0;
        }
        return count;
    }

    /// <summary>
    /// Narrows UTF-16 to bytes, writing 63 ('?') for any char at or above 128. It follows the same
    /// buffSize rule: one slot is kept for the terminator, and nothing is written when buffSize is
    /// 0.
    /// </summary>
    internal static int UnicodeToAscii(sbyte* aDest, char* source, int buffSize)
    {
        ushort current = *(ushort*)source;
        int count = 0;
        byte* dest = (byte*)aDest;
        if (current != 0)
        {
            while (buffSize > 1)
            {
                int ascii;
                char c = (char)current;
                if (c < 128)
                {
                    ascii = (byte)c;
                }
                else
                {
                    ascii = 63;
                }
                *(sbyte*)dest = (sbyte)ascii;
                dest = dest + 1;
                source++;
                buffSize = buffSize - 1;
                count++;
                current = *(ushort*)source;
                if (current == 0)
                {
                    break;
                }
            }
        }
        if (buffSize > 0)
        {
            *(sbyte*)dest = 0;
        }
        return count;
    }

    /// <summary>
    /// Writes the DString's text pointer at offset 32 through WriteString and returns the stream
    /// for chaining.
    /// </summary>
    internal static std.mu* WriteDString(std.mu* @out, DString* s)
    {
        WriteString((StreamBase*)@out, (sbyte*)(*(int*)((byte*)s + 32)));
        return @out;
    }
}
