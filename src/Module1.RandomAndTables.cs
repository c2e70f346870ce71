/*
 * Gathers low-level helpers: character tests, fixed-width decimal and hex formatting into PadNum
 * and PadHexNum buffers, narrow and wide string append and copy wrappers, Windows critical-section
 * and version checks, a Mersenne Twister random engine, and upkeep routines for several item
 * tables. The engine keeps a 1248-word double buffer. MersenneSeed fills the first 624 words,
 * MersenneNext regenerates one half whenever its read index reaches 624 or 1248, and the Rng and
 * UniformInt helpers draw from it through a stored engine pointer. The stemming, thesaurus,
 * text-field and split-rule tables share one layout: a used count fEnd, a capacity aSize, an
 * fAllocSize gate, an item array, and a default item stored inline 12 bytes into the table. The
 * Reset and FillNew routines copy that default into slots. Each SetData, the macro table's
 * included, releases the old array through its matching FreeData before adopting the new one.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;
using System.Runtime;
using System.Runtime.CompilerServices;
using std;

internal partial class Module1
{
    /// <summary>
    /// Rejects control codes below 32, the UTF-16 surrogate range and 8204..8207. It accepts every
    /// Unicode space that IsUnicodeSpace recognises and every other code unit.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool IsPrintableChar(
        [MarshalAs(UnmanagedType.U2)] char ch
    )
    {
        if (ch < 32u)
            return false;
        if (IsUnicodeSpace(ch))
            return true;
        // Adding 10240 wraps the ushort so that only 55296..57343 (0xD800..0xDFFF, the surrogates)
        // land in 0..2047; every other value lands above 2047.
        if ((ushort)(ch + 10240) <= 2047u)
            return false;
        // Adding 57344 wraps so that only 8192..8207 land in 0..15. IsUnicodeSpace has already
        // accepted 8192..8203, so this test rejects only 8204..8207.
        if ((ushort)(ch + 57344) <= 15u)
            return false;
        // At this point ch is neither a surrogate nor in F000..F00F, so it is printable.
        return true;
    }

    /// <summary>
    /// Packs major and minor into one comparable int when minor is in 0..99, so (6, 1) gives 601
    /// and (10, 0) gives 1000. The uint cast sends negative minors, like minors above 99, to the
    /// other branch.
    /// </summary>
    internal static int MakeVersionNumber(
        int major,
        int minor
    )
    {
        if ((uint)minor <= 99u)
            return major * 100 + minor;
        else
            return major + 99;
    }

    /// <summary>
    /// Compares the info's version against (major, minor, sp) in lexicographic order using unsigned
    /// comparisons. A higher major wins outright. Minor decides only on an equal major, and the
    /// service pack only when both are equal. Example: info 6.1 SP0 against (6, 1, 1) is false, and
    /// against (6, 0, 5) it is true.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool IsWindowsVersionAtLeast(
        CWindowsVersionInfo* info,
        int major,
        int minor,
        int sp
    )
    {
        uint minorVersion;
        uint majorVersion = (uint)info->dwMajorVersion;
        if (majorVersion > (uint)major)
            return true;
        if (majorVersion < (uint)major)
            return false;
        minorVersion = (uint)info->dwMinorVersion;
        if (minorVersion > (uint)minor)
            return true;
        if (minorVersion < (uint)minor)
            return false;
        int result;
        if (info->wServicePackMajor < (uint)sp)
            result = 0;
        else
            result = 1;
        return result != 0;
    }

    /// <summary>
    /// Releases the buffer and also zeroes mCapacity and mEndOfData, so the array is left empty and
    /// reusable. LongArrayFreeData, by contrast, leaves both counters holding their old values.
    /// </summary>
    internal unsafe static void LongArrayClear(
        kp* array
    )
    {
        uint data = (uint)array->mData;
        if (data != 0)
        {
            delete((void*)data);
            // Nulling the pointer keeps a later Clear, FreeData or SetData from deleting the same
            // buffer a second time.
            array->mData = null;
        }
        array->mCapacity = 0;
        array->mEndOfData = 0;
    }

    internal unsafe static jg* AssignFromString(
        jg* target,
        DString* other
    )
    {
        DStringCopyFrom((DString*)target, other);
        return target;
    }

    /// <summary>
    /// Frees only the buffer. mCapacity and mEndOfData still describe the old data, so the caller
    /// must reset them or install a new buffer before using the array again. LongArrayDestroy is
    /// exactly this call.
    /// </summary>
    internal unsafe static void LongArrayFreeData(
        kp* array
    )
    {
        uint data = (uint)array->mData;
        if (data != 0)
        {
            delete((void*)data);
            array->mData = null;
        }
    }

    internal unsafe static void LongArrayDestroy(
        kp* array
    )
    {
        LongArrayFreeData(array);
    }

    /// <summary>
    /// Frees any current buffer, then takes ownership of tempNewArray with aSize as its capacity.
    /// mEndOfData is not touched, so the caller must keep it within the new capacity.
    /// </summary>
    internal unsafe static void LongArraySetData(
        kp* array,
        int aSize,
        long* tempNewArray
    )
    {
        uint data = (uint)array->mData;
        if (data != 0)
        {
            delete((void*)data);
            array->mData = null;
        }
        array->mData = tempNewArray;
        array->mCapacity = aSize;
    }

    /// <summary>
    /// Reports completion of a one-time initialisation using the completer's _G_W and _G_Optional
    /// fields. A zero status from the runtime call is treated as failure and goes to the abort
    /// routine.
    /// </summary>
    internal unsafe static void CompleteInitOnce(std._Init_once_completer* completer)
    {
        int status = __std_init_once_complete_clr(completer->_G_W, (uint)completer->_G_Optional, 0);
        if (status == 0)
            __std_init_once_link_alternate_names_and_abort();
    }

    /// <summary>
    /// Formats v in base 10 directly into the pad's own storage, padded with padChar to nChars
    /// characters. Widths of 63 or more are cut to 63, and smaller values pass through unchanged.
    /// Returns pad so PadNumText can read the text at the same address.
    /// </summary>
    internal unsafe static PadNum* PadNumInit(
        PadNum* pad,
        int v,
        int nChars,
        sbyte padChar
    )
    {
        int limit;
        if (nChars >= 63)
            limit = 63;
        else
            limit = nChars;
        int width = limit;
        strFormatNumI32(v, (sbyte*)pad, width, padChar, (sbyte)10);
        return pad;
    }

    /// <summary>
    /// Unsigned twin of the int overload. It uses strFormatNumU32, so values above int.MaxValue are
    /// formatted as positive numbers.
    /// </summary>
    internal unsafe static PadNum* PadNumInit(
        PadNum* pad,
        uint v,
        int nChars,
        sbyte padChar
    )
    {
        int limit;
        if (nChars >= 63)
            limit = 63;
        else
            limit = nChars;
        int width = limit;
        strFormatNumU32(v, (sbyte*)pad, width, padChar, (sbyte)10);
        return pad;
    }

    /// <summary>
    /// The formatted text starts at the first byte of the PadNum, so the struct pointer itself is
    /// the string.
    /// </summary>
    internal unsafe static sbyte* PadNumText(
        PadNum* pad
    )
    {
        return (sbyte*)pad;
    }

    /// <summary>
    /// True only for the space (32) and codes 9..13 (tab, line feed, vertical tab, form feed,
    /// carriage return). The early c &gt; 32 exit makes 160 and the wider spaces that
    /// IsUnicodeSpace accepts count as non-space here.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool _IsSpace(
        [MarshalAs(UnmanagedType.U2)] char c
    )
    {
        if (c > 32u)
            return false;
        int result;
        if (c != ' ' && (c < 9u || c > 13u))
            result = 0;
        else
            result = 1;
        return (byte)result != 0;
    }

    /// <summary>
    /// A null pointer or an empty string counts as blank. Otherwise the result is true only when
    /// every character passes the same space-or-9..13 test that _IsSpace uses.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool strIsBlank(
        char* p
    )
    {
        if (p != null)
        {
            ushort current = *p;
            if (current != 0)
            {
                // A first character above 32 cannot be whitespace, so it returns false without
                // entering the loop. The loop then checks each character up to the terminator.
                if (current <= 32u)
                {
                    do
                    {
                        char ch = (char)current;
                        if (ch > 32u)
                            return false;
                        if (ch != ' ' && (ch < 9u || ch > 13u))
                            return false;
                        p = checked(p + 1);
                        current = *p;
                    }
                    while (current != 0);
                    return true;
                }
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// The (char) cast sign-extends the sbyte, so ASCII bytes are unchanged while bytes 0x80..0xFF
    /// become U+FF80..U+FFFF.
    /// </summary>
    internal unsafe static DWString* WStringAppend(
        DWString* str,
        sbyte c
    )
    {
        eho(str, (char)c);
        return str;
    }

    internal unsafe static DWString* WStringAppend(
        DWString* str,
        [MarshalAs(UnmanagedType.U2)] char wc
    )
    {
        eho(str, wc);
        return str;
    }

    /// <summary>
    /// Appends a null-terminated narrow string one character at a time, with the same
    /// sign-extending widening. A null s appends nothing. Once s is non-null the loop ends only at
    /// the terminator, because the pointer test stays true.
    /// </summary>
    internal unsafe static DWString* WStringAppend(
        DWString* str,
        sbyte* s
    )
    {
        if (s != null)
        {
            do
            {
                sbyte ch = *s;
                if (ch == 0)
                    break;
                eho(str, (char)ch);
                s = checked(s + 1);
            } while (s != null);
        }
        return str;
    }

    /// <summary>
    /// Accepts 32, 9..13, 160, 8192..8203, 8232, 8233, 8239, 8287 and 12288. Every other value,
    /// including negatives, is rejected.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsUnicodeSpace(
        int ch
    )
    {
        if (ch != 32)
        {
            if (ch < 9 || ch > 13)
            {
                if (ch == 160)
                    return true;
                // The unsigned subtraction selects 8192..12288 in one comparison, because negative
                // or smaller ch wraps to a huge value. The range is then split at 8239 so each
                // switch checks only its own members.
                if ((uint)(ch - 8192) <= 4096u)
                {
                    if (ch <= 8203)
                        return true;
                    if (ch <= 8239)
                    {
                        switch (ch)
                        {
                            case 8239:
                            case 8232:
                            case 8233:
                                return true;
                        }
                    }
                    else
                    {
                        switch (ch)
                        {
                            case 8287:
                            case 12288:
                                return true;
                        }
                    }
                    return false;
                }
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Formats v in base 16, padded with '0' to nChars characters and capped at 63 like PadNumInit.
    /// When bCaps is set, the finished text is upper-cased in place by Ascii_strupr.
    /// </summary>
    internal unsafe static PadHexNum* PadHexNumInit(
        PadHexNum* pad,
        uint v,
        int nChars,
        [MarshalAs(UnmanagedType.U1)] bool bCaps
    )
    {
        int limit;
        if (nChars >= 63)
            limit = 63;
        else
            limit = nChars;
        int width = limit;
        strFormatNumU32(v, (sbyte*)pad, width, (sbyte)48, (sbyte)16);
        if (bCaps)
            Ascii_strupr((sbyte*)pad);
        return pad;
    }

    /// <summary>
    /// The unsigned wrap turns the '0'..'9' test into one comparison: c = 47 becomes 0xFFFFFFFF and
    /// fails, while c = 57 gives 9 and passes.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool Ascii_IsDigit(
        int c
    )
    {
        int result;
        if ((uint)(c - 48) > 9u)
            result = 0;
        else
            result = 1;
        return (byte)result != 0;
    }

    /// <summary>
    /// Extends the digit test to 'a'..'f' (97..102) and 'A'..'F' (65..70).
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool Ascii_IsXDigit(
        int c
    )
    {
        bool isDigit = (uint)(c - 48) <= 9u;
        int result;
        if (!isDigit && (c < 97 || c > 102) && (c < 65 || c > 70))
            result = 0;
        else
            result = 1;
        return (byte)result != 0;
    }

    /// <summary>
    /// ws must be non-null because it is read before any check. The length is found by scanning to
    /// the terminator: for "abc", cursor ends three chars ahead and ehp receives 3.
    /// </summary>
    internal unsafe static DString* StringAppend(
        DString* str,
        char* ws
    )
    {
        char* cursor = ws;
        if (*(short*)ws != 0)
        {
            do
                cursor = checked(cursor + 1);
            while (*(short*)cursor != 0);
        }
        ehp(str, ws, checked((int)(cursor - ws)));
        return str;
    }

    /// <summary>
    /// Measures prefix, then has _strnicmp compare that many characters without regard to case. An
    /// empty prefix gives length 0 and so true. An s shorter than prefix differs at its terminator
    /// and gives false.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool StartsWithNoCase(
        sbyte* s,
        sbyte* prefix
    )
    {
        sbyte* cursor = prefix;
        if (*prefix != 0)
        {
            do
                cursor = checked(cursor + 1);
            while (*cursor != 0);
        }
        int length = checked((int)unchecked(cursor - prefix));
        return (byte)(_strnicmp(s, prefix, (uint)length) == 0 ? 1 : 0) != 0;
    }

    /// <summary>
    /// Forwards every argument unchanged to the wide-character FormatMessageW, so lpBuffer receives
    /// UTF-16 text.
    /// </summary>
    internal unsafe static uint FormatMessage(
        uint dwFlags,
        void* lpSource,
        uint dwMessageId,
        uint dwLanguageId,
        char* lpBuffer,
        uint nSize,
        sbyte** Arguments
    )
    {
        return FormatMessageW(dwFlags, lpSource, dwMessageId, dwLanguageId, lpBuffer, nSize, Arguments);
    }

    /// <summary>
    /// _time64 returns the current time as seconds since 1970 UTC and also stores it through _Time
    /// when _Time is non-null.
    /// </summary>
    internal unsafe static long GetTime64(
        long* _Time
    )
    {
        return _time64(_Time);
    }

    internal unsafe static void SetCheckDataSync(
        DFile* file,
        [MarshalAs(UnmanagedType.U1)] bool v
    )
    {
        file->mCheckDataSyncAcrossProcesses = v;
    }

    /// <summary>
    /// Leaves the section that CritSecLock recorded in the lock object, so the object must have
    /// gone through CritSecLock on the same thread first.
    /// </summary>
    internal unsafe static void CritSecUnlock(
        DCriticalSection.Lock* lockObject
    )
    {
        LeaveCriticalSection((_RTL_CRITICAL_SECTION*)(nint)lockObject->mCritSec);
    }

    /// <summary>
    /// Records critSec in the lock object before entering it, so the matching CritSecUnlock leaves
    /// the same section. The call blocks until the section is owned. Every lock must be paired with
    /// exactly one unlock.
    /// </summary>
    internal unsafe static DCriticalSection.Lock* CritSecLock(
        DCriticalSection.Lock* lockObject,
        DCriticalSection* critSec
    )
    {
        lockObject->mCritSec = critSec;
        EnterCriticalSection((_RTL_CRITICAL_SECTION*)critSec);
        return lockObject;
    }

    internal unsafe static DString* StringAppend(
        DString* str,
        byte c
    )
    {
        dtp(str, (sbyte)c);
        return str;
    }

    internal unsafe static sbyte* PadHexNumText(
        PadHexNum* pad
    )
    {
        return (sbyte*)pad;
    }

    /// <summary>
    /// On equal inputs it returns b, which has the same value as a.
    /// </summary>
    internal static int min(
        int a,
        int b
    )
    {
        int result;
        if (a >= b)
            result = b;
        else
            result = a;
        return result;
    }

    /// <summary>
    /// The byte wrap maps only 97..122 ('a'..'z') onto 0..25. For 'a', 97 + 159 = 256 wraps to 0,
    /// so 97 - 32 = 65 ('A') is returned. Every other value, negative bytes included, is returned
    /// unchanged.
    /// </summary>
    internal static sbyte AsciiToUpper(
        sbyte ch
    )
    {
        if ((byte)(ch + 159) <= 25u)
            return (sbyte)(ch - 32);
        return ch;
    }

    /// <summary>
    /// Upper-cases ASCII letters in place up to the terminator, using the same test as
    /// AsciiToUpper. s must be non-null, and an empty string is left as is.
    /// </summary>
    internal unsafe static void Ascii_strupr(
        sbyte* s
    )
    {
        sbyte current = *s;
        if (*s != 0)
        {
            do
            {
                sbyte upper;
                if ((byte)(current + 159) <= 25u)
                    upper = (sbyte)(current - 32);
                else
                    upper = current;
                *s = upper;
                s = checked(s + 1);
                current = *s;
            } while (*s != 0);
        }
    }

    /// <summary>
    /// Signed twin of the uint hex overload, formatting through strFormatNumI32 in base 16.
    /// </summary>
    internal unsafe static PadHexNum* PadHexNumInit(
        PadHexNum* pad,
        int v,
        int nChars,
        [MarshalAs(UnmanagedType.U1)] bool bCaps
    )
    {
        int limit;
        if (nChars >= 63)
            limit = 63;
        else
            limit = nChars;
        int width = limit;
        strFormatNumI32(v, (sbyte*)pad, width, (sbyte)48, (sbyte)16);
        if (bCaps)
            Ascii_strupr((sbyte*)pad);
        return pad;
    }

    /// <summary>
    /// Replaces str's text with other's characters, passing other's mAllocSize field as the
    /// character count.
    /// </summary>
    internal unsafe static void StringCopy(
        DString* str,
        DString* other
    )
    {
        DStringAssignChars(str, other->mData, other->mAllocSize);
    }

    /// <summary>
    /// Same copy as StringCopy for a DFilename, returning filename for chaining.
    /// </summary>
    internal unsafe static DFilename* FilenameCopy(
        DFilename* filename,
        DFilename* other
    )
    {
        DStringAssignChars((DString*)filename, other->mData, other->mAllocSize);
        return filename;
    }

    internal unsafe static sbyte* strchr(
        sbyte* _String,
        int _Ch
    )
    {
        return FindNarrowChar(_String, _Ch);
    }

    /// <summary>
    /// After deletion the section must go through CritSecInit again before any CritSecLock.
    /// </summary>
    internal unsafe static void CritSecDelete(
        DCriticalSection* critSec
    )
    {
        DeleteCriticalSection((_RTL_CRITICAL_SECTION*)critSec);
    }

    internal unsafe static DCriticalSection* CritSecInit(
        DCriticalSection* critSec
    )
    {
        InitializeCriticalSection((_RTL_CRITICAL_SECTION*)critSec);
        return critSec;
    }

    /// <summary>
    /// Returns 32765 whatever buf holds; the buffer is never read.
    /// </summary>
    internal unsafe static int FilenameBufCapacity(
        TCFilenameBuf* buf
    )
    {
        return 32765;
    }

    internal unsafe static char* FilenameBufData(
        TCFilenameBuf* buf
    )
    {
        return (char*)(nint)buf->pw;
    }

    /// <summary>
    /// The buffer is freed through delete and the pointer nulled, so a second call passes null to delete.
    /// </summary>
    internal unsafe static void FilenameBufFree(
        TCFilenameBuf* buf
    )
    {
        delete((void*)buf->pw);
        buf->pw = null;
    }

    /// <summary>
    /// Widens v to long and hands it, together with the comma text, to eij.
    /// </summary>
    internal unsafe static void StringAppendNumber(
        DString* str,
        int v,
        sbyte* comma
    )
    {
        eij(str, (long)v, comma);
    }

    /// <summary>
    /// The device argument is not read; the value comes from iiv.
    /// </summary>
    internal unsafe static uint RandomDeviceNext(
        random_device* device
    )
    {
        return iiv();
    }

    /// <summary>
    /// Runs ejb on the filename first, then sets its text to root through DStringAssignText.
    /// </summary>
    internal unsafe static void FilenameInitWithRoot(
        Utilities.Filename* filename,
        sbyte* root
    )
    {
        ejb(filename);
        DStringAssignText((DString*)filename, root);
    }

    internal unsafe static void FilenameDestroy(
        Utilities.Filename* filename
    )
    {
        DStringFree((DString*)filename);
    }

    /// <summary>
    /// Reinterprets dist as lj and passes its stored bounds and the engine to ejs, exactly as the
    /// lj overload does.
    /// </summary>
    internal unsafe static int UniformIntNext(
        lh* dist,
        li* _Eng
    )
    {
        return ejs((lj*)dist, _Eng, dist->mMin, dist->mMax);
    }

    /// <summary>
    /// Stores the bounds without checking that _Min0 &lt;= _Max0.
    /// </summary>
    internal unsafe static lh* UniformIntInit(
        lh* dist,
        int _Min0,
        int _Max0
    )
    {
        dist->mMin = _Min0;
        dist->mMax = _Max0;
        return dist;
    }

    /// <summary>
    /// The all-ones mask makes the first tempering step in MersenneNext a plain result ^= result
    /// &gt;&gt; 11. Seeding then uses multiplier 1812433253.
    /// </summary>
    internal unsafe static li* MersenneInitDefault(
        li* engine,
        uint _Xx0
    )
    {
        engine->mTemperMask = -1;
        MersenneSeed((lk*)engine, _Xx0, 1812433253u);
        return engine;
    }

    internal unsafe static int UniformIntNext(
        lj* dist,
        li* _Eng
    )
    {
        return ejs(dist, _Eng, dist->mMin, dist->mMax);
    }

    internal unsafe static lj* UniformIntInit(
        lj* dist,
        int _Min0,
        int _Max0
    )
    {
        dist->mMin = _Min0;
        dist->mMax = _Max0;
        return dist;
    }

    /// <summary>
    /// Stores _Dxarg as the first-step tempering mask and seeds with _Fxarg as the multiplier, so
    /// both values come from the caller.
    /// </summary>
    internal unsafe static lk* MersenneInitWith(
        lk* engine,
        uint _Xx0,
        uint _Dxarg,
        uint _Fxarg
    )
    {
        engine->mTemperMask = (int)_Dxarg;
        MersenneSeed(engine, _Xx0, _Fxarg);
        return engine;
    }

    internal unsafe static lj.param_type* UniformIntParamInit(
        lj.param_type* param,
        int _Min0,
        int _Max0
    )
    {
        param->mMin = _Min0;
        param->mMax = _Max0;
        return param;
    }

    /// <summary>
    /// Fills words 0..623 with x0 = seed and x_i = i + (x_{i-1} ^ (x_{i-1} &gt;&gt; 30)) * _Fx in
    /// 32-bit arithmetic. With seed 0 and the default multiplier, x1 = 1 and x2 = 2 + 1812433253 =
    /// 1812433255. Setting sbuf to 624 makes the first MersenneNext generate the back half before
    /// reading.
    /// </summary>
    internal unsafe static void MersenneSeed(
        lk* engine,
        uint _Xx0,
        uint _Fx
    )
    {
        engine->mSeeds[0] = (int)_Xx0;
        uint index = 1u;
        uint previous = _Xx0;
        do
        {
            uint next = index + (previous >> 30 ^ previous) * _Fx;
            engine->mSeeds[index] = (int)next;
            previous = next;
            index = checked(index + 1u);
        }
        while (index < 624u);
        engine->sbuf = 624;
    }

    /// <summary>
    /// Returns one tempered engine value from the engine stored by RngInit; RngNextRaw does the
    /// same.
    /// </summary>
    internal unsafe static uint RngNext(
        ll* rng
    )
    {
        uint result = MersenneNext((lk*)rng->g.mEng);
        return result;
    }

    /// <summary>
    /// Multiply-shift draw: the high 32 bits of value * _Index lie in [0, _Index). Draws whose low
    /// word is below 2^32 mod _Index are redrawn so every result is equally likely. The cheap low
    /// &lt; _Index test skips the modulo for most draws. For _Index = 6 the threshold is 4. For
    /// _Index = 0 the product is 0, no draw is rejected, and 0 is returned.
    /// </summary>
    internal unsafe static uint RngNextBelow(
        ll* rng,
        uint _Index
    )
    {
        uint value = MersenneNext((lk*)rng->g.mEng);
        ulong product = value * (ulong)_Index;
        uint low = (uint)product;
        if (low < _Index)
        {
            // In unsigned arithmetic 0u - _Index is 2^32 - _Index, and its remainder modulo _Index
            // equals 2^32 mod _Index.
            uint threshold = (0u - _Index) % _Index;
            if (low < threshold)
            {
                do
                {
                    value = MersenneNext((lk*)rng->g.mEng);
                    product = value * (ulong)_Index;
                }
                while ((uint)product < threshold);
            }
        }
        return (uint)(product >> 32);
    }

    /// <summary>
    /// Stores only the engine pointer. The engine must be seeded before drawing and must outlive
    /// rng.
    /// </summary>
    internal unsafe static ll* RngInit(
        ll* rng,
        li* _Func
    )
    {
        rng->g.mEng = _Func;
        return rng;
    }

    internal unsafe static void UniformIntParamSet(
        lj.param_type* param,
        int _Min0,
        int _Max0
    )
    {
        param->mMin = _Min0;
        param->mMax = _Max0;
    }

    /// <summary>
    /// XOR on the top bit maps signed order onto unsigned order: 0x80000000 (int.MinValue) becomes
    /// 0, 0xFFFFFFFF (-1) becomes 0x7FFFFFFF and 0 becomes 0x80000000. Unsigned comparisons of the
    /// results therefore match signed comparisons of the inputs.
    /// </summary>
    internal static uint FlipSignBit(
        uint _Uval
    )
    {
        return _Uval ^ 0x80000000u;
    }

    /// <summary>
    /// Returns the full 64-bit product of one draw and _Index without rejection. Its high 32 bits
    /// lie in [0, _Index).
    /// </summary>
    internal unsafe static ulong RngNextScaled(
        ll* rng,
        uint _Index,
        uint _Niter
    )
    {
        uint value = MersenneNext((lk*)rng->g.mEng);
        return value * (ulong)_Index;
    }

    internal unsafe static uint RngNextRaw(
        ll* rng
    )
    {
        uint result = MersenneNext((lk*)rng->g.mEng);
        return result;
    }

    /// <summary>
    /// Treats the li engine as lk and delegates to the lk overload.
    /// </summary>
    internal unsafe static uint MersenneNext(
        li* engine
    )
    {
        return MersenneNext((lk*)engine);
    }

    /// <summary>
    /// sbuf is the next read position in the 1248-word mSeeds buffer. At exactly 624 the back half
    /// 624..1247 is regenerated and reading carries on there. At 1248 or more the front half is
    /// regenerated and sbuf is reset to 0. Each call reads one word, advances sbuf and tempers the
    /// word.
    /// </summary>
    internal unsafe static uint MersenneNext(
        lk* engine
    )
    {
        uint index = (uint)engine->sbuf;
        if (index == 624u)
        {
            MersenneRefillBack(engine);
        }
        else if (1248u <= index)
        {
            MersenneRefillFront(engine);
        }
        // sbuf is read again because MersenneRefillFront resets it to 0, while MersenneRefillBack
        // leaves it at 624.
        index = (uint)engine->sbuf;
        uint result = (uint)engine->mSeeds[index];
        engine->sbuf = (int)index + 1;
        // Tempering: mTemperMask is used here as the mask on the first shift-by-11
        // step, so the seeding functions must store the right mask in it.
        result = result ^ (uint)engine->mTemperMask & result >> 11;
        result = result ^ (result & 4282013869u) << 7;
        result = result ^ (result & 4294958988u) << 15;
        return result >> 18 ^ result;
    }

    /// <summary>
    /// For i = 0..623, word i+624 = word i+397 ^ (top bit of word i joined to the low 31 bits of
    /// word i+1) &gt;&gt; 1. That result is XORed with 2567483615 when the joined value is odd.
    /// Late iterations read back-half words written earlier in the same pass: i = 623 reads word
    /// 624, and i ≥ 227 reads words at 624 or above. sbuf is left unchanged.
    /// </summary>
    internal unsafe static void MersenneRefillBack(
        lk* engine
    )
    {
        int index = 0;
        uint count = 624u;
        do
        {
            uint mixed = (uint)(engine->mSeeds[index] & int.MinValue | engine->mSeeds[index + 1] & int.MaxValue);
            uint magic;
            if ((mixed & 1u) == 0u)
                magic = 0u;
            else
                magic = 2567483615u;
            engine->mSeeds[index + 624] = (int)((uint)engine->mSeeds[index + 397] ^ mixed >> 1 ^ magic);
            index = index + 1;
            count = count - 1u;
        } while (count > 0u);
    }

    /// <summary>
    /// Applies the same recurrence to rebuild the front half, wrapping around the array's end.
    /// Words 0..226 take their partner from the back half at i+1021. Words 227..622 take it from
    /// front words just written. Word 623 joins word 1247's top bit with the new word 0. Finally
    /// sbuf is reset to 0.
    /// </summary>
    internal unsafe static void MersenneRefillFront(
        lk* engine
    )
    {
        int index = 0;
        uint count1 = 227u;
        do
        {
            uint mixed = (uint)(engine->mSeeds[index + 624] & int.MinValue | engine->mSeeds[index + 625] & int.MaxValue);
            uint magic;
            if ((mixed & 1u) == 0u)
                magic = 0u;
            else
                magic = 2567483615u;
            engine->mSeeds[index] = (int)((uint)engine->mSeeds[index + 1021] ^ mixed >> 1 ^ magic);
            index = index + 1;
            count1 = count1 - 1u;
        } while (count1 > 0u);
        index = 0;
        uint count2 = 396u;
        do
        {
            // Same joining as the other loops with the operands swapped: the top bit comes from
            // word 851+i and the low 31 bits from word 852+i.
            uint mixed = (uint)(engine->mSeeds[index + 852] & int.MaxValue | engine->mSeeds[index + 851] & int.MinValue);
            uint magic;
            if ((mixed & 1u) == 0u)
                magic = 0u;
            else
                magic = 2567483615u;
            engine->mSeeds[index + 227] = (int)((uint)engine->mSeeds[index] ^ mixed >> 1 ^ magic);
            index = index + 1;
            count2 = count2 - 1u;
        } while (count2 > 0u);
        uint last = (uint)(engine->mSeeds[1247] & int.MinValue | engine->mSeeds[0] & int.MaxValue);
        uint lastMagic;
        if ((last & 1u) == 0u)
            lastMagic = 0u;
        else
            lastMagic = 2567483615u;
        engine->mSeeds[623] = (int)((uint)engine->mSeeds[396] ^ last >> 1 ^ lastMagic);
        engine->sbuf = 0;
    }

    /// <summary>
    /// Appends exactly aLen bytes, widened with sign extension, without stopping at a zero byte. An
    /// aLen of zero or less appends nothing.
    /// </summary>
    internal unsafe static void WStringAppendChars(
        DWString* str,
        sbyte* s,
        int aLen
    )
    {
        int index = 0;
        if (0 < aLen)
        {
            do
            {
                eho(str, (char)s[index]);
                index = checked(index + 1);
            } while (index < aLen);
        }
    }

    internal unsafe static DWString* WStringAssign(
        DWString* str,
        char* other
    )
    {
        WStringAssignText(str, other);
        return str;
    }

    internal static uint HardwareConcurrency()
    {
        return _Thrd_hardware_concurrency();
    }

    /// <summary>
    /// The entry count is the int at byte offset 4 of library and is re-read on every pass. Each
    /// mapping from eso is compared by path with case-insensitive _wcsicmp. Returns the first
    /// matching index, or -1 when nothing matches or the count is not positive.
    /// </summary>
    internal unsafe static int FindIndexByPath(
        CIndexLibrary* library,
        char* aPath
    )
    {
        int index = 0;
        if (0 < *(int*)((nint)library + 4))
        {
            do
            {
                TCIndexMapping* mapping = (TCIndexMapping*)(nint)eso((ls*)library, index);
                char* path = (char*)(nint)mapping->IndexPath;
                if (_wcsicmp(aPath, path) == 0)
                    return index;
                index = index + 1;
            } while (index < *(int*)((nint)library + 4));
        }
        return -1;
    }

    /// <summary>
    /// Same scan as FindIndexByPath, comparing IndexName instead of IndexPath.
    /// </summary>
    internal unsafe static int FindIndexByName(
        CIndexLibrary* library,
        char* aName
    )
    {
        int index = 0;
        if (0 < *(int*)((nint)library + 4))
        {
            do
            {
                TCIndexMapping* mapping = (TCIndexMapping*)(nint)eso((ls*)library, index);
                char* name = (char*)(nint)mapping->IndexName;
                if (_wcsicmp(aName, name) == 0)
                    return index;
                index = index + 1;
            } while (index < *(int*)((nint)library + 4));
        }
        return -1;
    }

    /// <summary>
    /// Frees fMap, nulls it so a repeat call skips delete, and zeroes both size counters.
    /// </summary>
    internal unsafe static void FieldSetClear(
        CXmlReader.FieldSet* fieldSet
    )
    {
        uint map = (uint)fieldSet->fMap;
        if (map != 0)
        {
            delete((void*)map);
            fieldSet->fMap = null;
        }
        fieldSet->fMapSize = 0;
        fieldSet->fMapUsed = 0;
    }

    internal unsafe static void StemmingRulesClear(
        lr* table
    )
    {
        StemmingRulesResetItems(table);
    }

    /// <summary>
    /// Returns the used count fEnd, not the allocated capacity aSize.
    /// </summary>
    internal unsafe static int StemmingRulesCount(
        lr* table
    )
    {
        return table->fEnd;
    }

    internal unsafe static void ThesaurusClear(
        lo* table
    )
    {
        ThesaurusResetItems(table);
    }

    internal unsafe static int ThesaurusCount(
        lo* table
    )
    {
        return table->fEnd;
    }

    /// <summary>
    /// An index outside 0..fEnd-1 (say i = 3 or -1 when fEnd is 3) returns the default item stored
    /// 12 bytes into the table instead of null. Writes through that pointer change the default that
    /// ThesaurusResetItems and ThesaurusFillNew copy.
    /// </summary>
    internal unsafe static CUserThesaurusItem* ThesaurusItemAt(
        lo* table,
        int i
    )
    {
        if (i >= 0 && i < table->fEnd)
            return (CUserThesaurusItem*)((byte*)table->fItem + i * 136);
        return (CUserThesaurusItem*)((byte*)table + 12);
    }

    internal unsafe static void TextFieldTableClear(
        ln* table
    )
    {
        TextFieldTableResetItems(table);
    }

    internal unsafe static void SplitRulesClear(
        lm* table
    )
    {
        SplitRulesResetItems(table);
    }

    /// <summary>
    /// A text-field item is 460 bytes: strings at offsets 0, 116 and 232, a string set at 348, then
    /// the named flags, and a final byte at 459 copied raw.
    /// </summary>
    internal unsafe static CTextFieldTableItem* TextFieldItemCopy(
        CTextFieldTableItem* item,
        CTextFieldTableItem* source
    )
    {
        DStringCopyFrom((DString*)item, (DString*)source);
        DStringCopyFrom((DString*)((byte*)item + 116), (DString*)((byte*)source + 116));
        DStringCopyFrom((DString*)((byte*)item + 232), (DString*)((byte*)source + 232));
        StringSetAssign((DStringSet*)((byte*)item + 348), (DStringSet*)((byte*)source + 348));
        item->fRecords = source->fRecords;
        item->fPosSensitive = source->fPosSensitive;
        item->fIfSensitive = source->fIfSensitive;
        item->fIfAvailable = source->fIfAvailable;
        item->fPurged = source->fPurged;
        *((byte*)item + 459) = *((byte*)source + 459);
        return item;
    }

    /// <summary>
    /// fEnd drops to 0 first. When fAllocSize is non-zero, every slot 0..aSize-1 is then
    /// overwritten with the default rule at offset 12, in 76-byte steps. With fAllocSize 0 only the
    /// count is reset.
    /// </summary>
    internal unsafe static void StemmingRulesResetItems(
        lr* table
    )
    {
        table->fEnd = 0;
        if (table->fAllocSize != 0)
        {
            int index = 0;
            if (0 < table->aSize)
            {
                CStemmingRule* defaultRule = (CStemmingRule*)((byte*)table + 12);
                int offset = 0;
                do
                {
                    CStemmingRule* rule = (CStemmingRule*)((byte*)table->fRules + offset);
                    // Copies the flag, then the string at offset 36, then the string at offset 0,
                    // the same order StemmingRuleCopy uses.
                    rule->fCheckCorrectTransform = defaultRule->fCheckCorrectTransform;
                    AssignFrom((DString*)((byte*)rule + 36), (DString*)((byte*)defaultRule + 36));
                    AssignFrom((DString*)rule, (DString*)defaultRule);
                    index = index + 1;
                    offset = offset + 76;
                } while (index < table->aSize);
            }
        }
    }

    /// <summary>
    /// Same reset as StemmingRulesResetItems for 136-byte thesaurus items: a string at 0 and a
    /// string set at 36.
    /// </summary>
    internal unsafe static void ThesaurusResetItems(
        lo* table
    )
    {
        table->fEnd = 0;
        if (table->fAllocSize != 0)
        {
            int index = 0;
            if (0 < table->aSize)
            {
                CUserThesaurusItem* defaultItem = (CUserThesaurusItem*)((byte*)table + 12);
                int offset = 0;
                do
                {
                    CUserThesaurusItem* item = (CUserThesaurusItem*)((byte*)table->fItem + offset);
                    AssignFrom((DString*)item, (DString*)defaultItem);
                    StringSetAssign((DStringSet*)((byte*)item + 36), (DStringSet*)((byte*)defaultItem + 36));
                    index = index + 1;
                    offset = offset + 136;
                } while (index < table->aSize);
            }
        }
    }

    /// <summary>
    /// Same reset for 460-byte text-field items, each copied from the default through
    /// TextFieldItemCopy.
    /// </summary>
    internal unsafe static void TextFieldTableResetItems(
        ln* table
    )
    {
        table->fEnd = 0;
        if (table->fAllocSize != 0)
        {
            int index = 0;
            if (0 < table->aSize)
            {
                CTextFieldTableItem* defaultItem = (CTextFieldTableItem*)((byte*)table + 12);
                int offset = 0;
                do
                {
                    TextFieldItemCopy((CTextFieldTableItem*)((byte*)table->fItems + offset), defaultItem);
                    index = index + 1;
                    offset = offset + 460;
                } while (index < table->aSize);
            }
        }
    }

    /// <summary>
    /// Same reset for 176-byte split-rule items, each copied from the default through enl.
    /// </summary>
    internal unsafe static void SplitRulesResetItems(
        lm* table
    )
    {
        table->fEnd = 0;
        if (table->fAllocSize != 0)
        {
            int index = 0;
            if (0 < table->aSize)
            {
                CSplitRulesTableItem* defaultItem = (CSplitRulesTableItem*)((byte*)table + 12);
                int offset = 0;
                do
                {
                    enl((CSplitRulesTableItem*)((byte*)table->fItems + offset), defaultItem);
                    index = index + 1;
                    offset = offset + 176;
                } while (index < table->aSize);
            }
        }
    }

    /// <summary>
    /// Resets only slots fEnd..aSize-1 and keeps the used ones: with fEnd 2 and aSize 5, slots 2, 3
    /// and 4 get the default. The offset starts at fEnd * 76. Nothing happens when fEnd ≥ aSize or
    /// when fAllocSize is 0.
    /// </summary>
    internal unsafe static void StemmingRulesFillNew(
        lr* table
    )
    {
        if (table->fAllocSize != 0)
        {
            int index = table->fEnd;
            if (index < table->aSize)
            {
                CStemmingRule* defaultRule = (CStemmingRule*)((byte*)table + 12);
                int offset = index * 76;
                do
                {
                    CStemmingRule* rule = (CStemmingRule*)((byte*)table->fRules + offset);
                    rule->fCheckCorrectTransform = defaultRule->fCheckCorrectTransform;
                    AssignFrom((DString*)((byte*)rule + 36), (DString*)((byte*)defaultRule + 36));
                    AssignFrom((DString*)rule, (DString*)defaultRule);
                    index = index + 1;
                    offset = offset + 76;
                } while (index < table->aSize);
            }
        }
    }

    /// <summary>
    /// Frees the old rule array, then adopts tempNewArray with aSize as its capacity; fEnd is not
    /// changed.
    /// </summary>
    internal unsafe static void StemmingRulesSetData(
        lr* table,
        int aSize,
        CStemmingRule* tempNewArray
    )
    {
        StemmingRulesFreeData(table);
        table->fRules = tempNewArray;
        table->aSize = aSize;
    }

    /// <summary>
    /// Thesaurus twin of StemmingRulesFillNew with a 136-byte stride.
    /// </summary>
    internal unsafe static void ThesaurusFillNew(
        lo* table
    )
    {
        if (table->fAllocSize != 0)
        {
            int index = table->fEnd;
            if (index < table->aSize)
            {
                CUserThesaurusItem* defaultItem = (CUserThesaurusItem*)((byte*)table + 12);
                int offset = index * 136;
                do
                {
                    CUserThesaurusItem* item = (CUserThesaurusItem*)((byte*)table->fItem + offset);
                    AssignFrom((DString*)item, (DString*)defaultItem);
                    StringSetAssign((DStringSet*)((byte*)item + 36), (DStringSet*)((byte*)defaultItem + 36));
                    index = index + 1;
                    offset = offset + 136;
                } while (index < table->aSize);
            }
        }
    }

    /// <summary>
    /// Thesaurus twin of StemmingRulesSetData; fEnd stays as it was.
    /// </summary>
    internal unsafe static void ThesaurusSetData(
        lo* table,
        int aSize,
        CUserThesaurusItem* tempNewArray
    )
    {
        ThesaurusFreeData(table);
        table->fItem = tempNewArray;
        table->aSize = aSize;
    }

    /// <summary>
    /// Text-field twin of StemmingRulesFillNew with a 460-byte stride.
    /// </summary>
    internal unsafe static void TextFieldTableFillNew(
        ln* table
    )
    {
        if (table->fAllocSize != 0)
        {
            int index = table->fEnd;
            if (index < table->aSize)
            {
                CTextFieldTableItem* defaultItem = (CTextFieldTableItem*)((byte*)table + 12);
                int offset = index * 460;
                do
                {
                    TextFieldItemCopy((CTextFieldTableItem*)((byte*)table->fItems + offset), defaultItem);
                    index = index + 1;
                    offset = offset + 460;
                } while (index < table->aSize);
            }
        }
    }

    /// <summary>
    /// Text-field twin of StemmingRulesSetData; fEnd stays as it was.
    /// </summary>
    internal unsafe static void TextFieldTableSetData(
        ln* table,
        int aSize,
        CTextFieldTableItem* tempNewArray
    )
    {
        TextFieldTableFreeData(table);
        table->fItems = tempNewArray;
        table->aSize = aSize;
    }

    /// <summary>
    /// Split-rule twin of StemmingRulesFillNew with a 176-byte stride.
    /// </summary>
    internal unsafe static void SplitRulesFillNew(
        lm* table
    )
    {
        if (table->fAllocSize != 0)
        {
            int index = table->fEnd;
            if (index < table->aSize)
            {
                CSplitRulesTableItem* defaultItem = (CSplitRulesTableItem*)((byte*)table + 12);
                int offset = index * 176;
                do
                {
                    enl((CSplitRulesTableItem*)((byte*)table->fItems + offset), defaultItem);
                    index = index + 1;
                    offset = offset + 176;
                } while (index < table->aSize);
            }
        }
    }

    /// <summary>
    /// Split-rule twin of StemmingRulesSetData; fEnd stays as it was.
    /// </summary>
    internal unsafe static void SplitRulesSetData(
        lm* table,
        int aSize,
        CSplitRulesTableItem* tempNewArray
    )
    {
        SplitRulesFreeData(table);
        table->fItems = tempNewArray;
        table->aSize = aSize;
    }

    /// <summary>
    /// Hands the array and the value 3 to emm, then nulls the pointer so a second call does
    /// nothing. aSize keeps its old value until SetData replaces it.
    /// </summary>
    internal unsafe static void SplitRulesFreeData(
        lm* table
    )
    {
        uint items = (uint)table->fItems;
        if (items != 0)
        {
            emm((void*)(nint)items, 3u);
            table->fItems = null;
        }
    }

    internal unsafe static void TextFieldTableFreeData(
        ln* table
    )
    {
        uint items = (uint)table->fItems;
        if (items != 0)
        {
            emn((void*)(nint)items, 3u);
            table->fItems = null;
        }
    }

    internal unsafe static void ThesaurusFreeData(
        lo* table
    )
    {
        uint items = (uint)table->fItem;
        if (items != 0)
        {
            emo((void*)(nint)items, 3u);
            table->fItem = null;
        }
    }

    internal unsafe static void StemmingRulesFreeData(
        lr* table
    )
    {
        uint rules = (uint)table->fRules;
        if (rules != 0)
        {
            emp((void*)(nint)rules, 3u);
            table->fRules = null;
        }
    }

    /// <summary>
    /// Overload taking another jg, copied through the same DStringCopyFrom.
    /// </summary>
    internal unsafe static jg* AssignFromString(
        jg* target,
        jg* other
    )
    {
        DStringCopyFrom((DString*)target, (DString*)other);
        return target;
    }

    /// <summary>
    /// Copies the same three fields in the same order as the stemming reset loops.
    /// </summary>
    internal unsafe static CStemmingRule* StemmingRuleCopy(
        CStemmingRule* rule,
        CStemmingRule* other
    )
    {
        rule->fCheckCorrectTransform = other->fCheckCorrectTransform;
        AssignFrom((DString*)((byte*)rule + 36), (DString*)((byte*)other + 36));
        AssignFrom((DString*)rule, (DString*)other);
        return rule;
    }

    /// <summary>
    /// Releases the macro item array through end with the value 3 and nulls the pointer, so a
    /// repeat call does nothing.
    /// </summary>
    internal unsafe static void MacroTableFreeData(
        lq* table
    )
    {
        uint items = (uint)table->fItems;
        if (items != 0)
        {
            end((void*)(nint)items, 3u);
            table->fItems = null;
        }
    }

    /// <summary>
    /// Frees the old macro array, then adopts tempNewArray with aSize as its capacity.
    /// </summary>
    internal unsafe static void MacroTableSetData(
        lq* table,
        int aSize,
        CMacroTableItem* tempNewArray
    )
    {
        MacroTableFreeData(table);
        table->fItems = tempNewArray;
        table->aSize = aSize;
    }

    /// <summary>
    /// A macro item holds two strings, at offsets 0 and 36; both are copied.
    /// </summary>
    internal unsafe static CMacroTableItem* MacroItemCopy(
        CMacroTableItem* item,
        CMacroTableItem* other
    )
    {
        AssignFrom((DString*)item, (DString*)other);
        AssignFrom((DString*)((byte*)item + 36), (DString*)((byte*)other + 36));
        return item;
    }
}
