internal partial class Module1 {
    /// <summary>
    /// Lowercases the narrow string's bytes in place, but only when the length at offset 4 is
    /// positive. The size passed is the value at offset 8 plus one, so the terminator byte is
    /// counted.
    /// </summary>
    internal static unsafe void ToLowerInPlace(DString* str) {
        if (*(int*)((nint)str + 4) > 0) {
            _strlwr_s((sbyte*)*(int*)((nint)str + 12), (uint)(*(int*)((nint)str + 8) + 1));
        }
    }

    /// <summary>
    /// Does a case-insensitive search for text, starting at offset. It returns the first matching
    /// position, or -1 for null text, empty text or no match. The scan stops at length minus the
    /// text length so no comparison runs past the end; for example, with length 10 and a
    /// 3-character text, the last position tried is 7.
    /// </summary>
    internal static unsafe int IndexOfIgnoreCaseFrom(DString* str, sbyte* text, int offset) {
        if (text == null) {
            return -1;
        }
        int count = 0;
        while (text[count] != 0) {
            count++;
        }
        // An empty search text returns -1 instead of matching at offset.
        if (count == 0) {
            return -1;
        }
        for (int pos = offset; pos <= *(int*)((nint)str + 4) - count; pos++) {
            if (_strnicmp(text, (sbyte*)*(int*)((nint)str + 12) + pos, (uint)count) == 0) {
                return pos;
            }
        }
        return -1;
    }

    /// <summary>
    /// Finds the first occurrence of c by scanning the buffer up to its terminator; the length
    /// field is not used here. A zero c returns -1 rather than finding the terminator.
    /// </summary>
    internal static unsafe int IndexOfChar(DString* str, sbyte c) {
        if (c == 0) {
            return -1;
        }
        sbyte* buffer = (sbyte*)*(int*)((nint)str + 12);
        sbyte* found = strchr(buffer, (int)c);
        if (found != null) {
            return (int)(found - buffer);
        }
        return -1;
    }

    /// <summary>
    /// Does the same bounded scan as IndexOfIgnoreCaseFrom, but compares bytes case-sensitively
    /// with strncmp.
    /// </summary>
    internal static unsafe int IndexOfFrom(DString* str, sbyte* text, int offset) {
        if (text == null) {
            return -1;
        }
        int count = 0;
        while (text[count] != 0) {
            count++;
        }
        if (count == 0) {
            return -1;
        }
        for (int pos = offset; pos <= *(int*)((nint)str + 4) - count; pos++) {
            if (strncmp(text, (sbyte*)*(int*)((nint)str + 12) + pos, (uint)count) == 0) {
                return pos;
            }
        }
        return -1;
    }

    /// <summary>
    /// Converts the pointer returned by strrstr into an offset from the buffer start, or returns -1
    /// when it returns null.
    /// </summary>
    internal static unsafe int LastIndexOfString(DString* str, sbyte* text) {
        sbyte* buffer = (sbyte*)*(int*)((nint)str + 12);
        sbyte* found = strrstr(buffer, text);
        if (found != null) {
            return (int)(found - buffer);
        }
        return -1;
    }

    /// <summary>
    /// Removes only the first occurrence of text, using its byte length; if text is absent, nothing
    /// changes.
    /// </summary>
    internal static unsafe void RemoveSubstring(DString* str, sbyte* text) {
        sbyte* buffer = (sbyte*)*(int*)((nint)str + 12);
        sbyte* found = strstr(buffer, text);
        if (found != null) {
            RemoveRange(str, (int)(found - buffer), sstrlen(text));
        }
    }

    /// <summary>
    /// Removes the single byte at the first occurrence of ch.
    /// </summary>
    internal static unsafe void RemoveFirstChar(DString* str, sbyte ch) {
        sbyte* buffer = (sbyte*)*(int*)((nint)str + 12);
        sbyte* found = strchr(buffer, (int)ch);
        if (found != null) {
            RemoveRange(str, (int)(found - buffer), 1);
        }
    }

    /// <summary>
    /// Checks for the two-byte UTF-8 encoding of U+00A0, the no-break space (0xC2 0xA0). The text
    /// must have at least two readable bytes.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool IsNonBreakingSpace(sbyte* text) {
        return (byte)text[0] == 194 && (byte)text[1] == 160;
    }

    /// <summary>
    /// Counts leading ASCII whitespace (space and tab through carriage return) and removes it in
    /// one RemoveRange call. Because the bytes are signed, bytes of 128 and above are negative and
    /// stop the scan.
    /// </summary>
    internal static unsafe void TrimStart(DString* str) {
        sbyte* buffer = (sbyte*)*(int*)((nint)str + 12);
        int count = 0;
        while (buffer[count] == 32 || (buffer[count] >= 9 && buffer[count] <= 13)) {
            count++;
        }
        if (count > 0) {
            RemoveRange(str, 0, count);
        }
    }

    /// <summary>
    /// Like TrimStart, but also skips UTF-8 no-break spaces, counting 2 bytes for each. For
    /// example, the bytes " \xC2\xA0x" give count 3, which leaves "x".
    /// </summary>
    internal static unsafe void TrimStartWithNbsp(DString* str) {
        sbyte* p = (sbyte*)*(int*)((nint)str + 12);
        int count = 0;
        while (*p != 0) {
            if (*p == 32 || (*p >= 9 && *p <= 13)) {
                count++;
                p++;
            } else if ((byte)p[0] == 194 && (byte)p[1] == 160) {
                count += 2;
                p += 2;
            } else {
                break;
            }
        }
        if (count > 0) {
            RemoveRange(str, 0, count);
        }
    }

    /// <summary>
    /// Trims the trailing whitespace first, then the leading whitespace.
    /// </summary>
    internal static unsafe void Trim(DString* str) {
        TrimTrailing(str);
        TrimStart(str);
    }

    /// <summary>
    /// Sets the length to the position of the first NUL, never larger than the value at offset 8.
    /// Use it after the buffer has been written directly.
    /// </summary>
    internal static unsafe void RecalculateLength(DString* str) {
        *(int*)((nint)str + 4) = (int)strnlen((sbyte*)*(int*)((nint)str + 12), (uint)(*(int*)((nint)str + 8)));
    }

    /// <summary>
    /// Compacts the wide string in place, writing through dest, which never gets ahead of src.
    /// Leading whitespace is dropped, each run of whitespace becomes a single space, and one
    /// trailing space can remain. For example, "  a \t b  " becomes "a b ", and the length is set
    /// to 4.
    /// </summary>
    internal static unsafe void CollapseWhitespace(DWString* str) {
        char* start = (char*)*(int*)str;
        char* src = start;
        char* dest = start;
        // Starting as true makes leading whitespace be skipped instead of emitted as a space.
        bool lastWasSpace = true;
        char ch = *src;
        while (ch != 0) {
            src++;
            if (ch == ' ' || (ch >= 9 && ch <= 13)) {
                if (!lastWasSpace) {
                    lastWasSpace = true;
                    *dest = ' ';
                    dest++;
                }
            } else {
                *dest = ch;
                dest++;
                lastWasSpace = false;
            }
            ch = *src;
        }
        *dest = '\0';
        *(int*)((nint)str + 4) = (int)(dest - (char*)*(int*)str);
    }

    /// <summary>
    /// Replaces every case-insensitive occurrence of from with to. The buffer address is reloaded
    /// from the string after each edit, so positions always refer to the buffer the string holds
    /// after RemoveRange and InsertText.
    /// </summary>
    internal static unsafe void ReplaceIgnoreCase(DString* str, sbyte* from, sbyte* to) {
        int fromLength = 0;
        while (from[fromLength] != 0) {
            fromLength++;
        }
        int toLength = 0;
        while (to[toLength] != 0) {
            toLength++;
        }
        sbyte* found = stristr((sbyte*)*(int*)((nint)str + 12), from);
        while (found != null) {
            int pos = (int)(found - (sbyte*)*(int*)((nint)str + 12));
            RemoveRange(str, pos, fromLength);
            InsertText(str, to, pos);
            // The search resumes after the inserted text, so a replacement that itself contains
            // from is not matched again.
            found = stristr((sbyte*)*(int*)((nint)str + 12) + pos + toLength, from);
        }
    }

    /// <summary>
    /// Grows the storage through EnsureStringCapacity and returns the same string so calls can be
    /// chained.
    /// </summary>
    internal static unsafe DString* Reserve(DString* str, int i) {
        EnsureStringCapacity(str, i);
        return str;
    }

    /// <summary>
    /// Parses with atoi, so a non-numeric prefix gives 0 and leading whitespace is skipped.
    /// </summary>
    internal static unsafe int ParseInt(DString* str) {
        return atoi((sbyte*)*(int*)((nint)str + 12));
    }

    /// <summary>
    /// Frees the wide buffer held at offset 12 of the string.
    /// </summary>
    internal static unsafe void ReleaseBuffer(DWString* str) {
        FreeBuffer((WideBuffer*)((nint)str + 12));
    }

    /// <summary>
    /// Allocates a BSTR holding exactly the length-field count of characters, so embedded NULs are
    /// kept. The caller owns the result and frees it with SysFreeString.
    /// </summary>
    internal static unsafe char* ToBSTR(DWString* str) {
        return SysAllocStringLen((char*)*(int*)str, (uint)(*(int*)((nint)str + 4)));
    }

    /// <summary>
    /// Is the wide-character form of IndexOfIgnoreCaseFrom: it returns -1 for null or empty text,
    /// and the scan stops at length minus the text length.
    /// </summary>
    internal static unsafe int IndexOfIgnoreCaseWide(DWString* str, char* text, int offset) {
        if (text == null) {
            return -1;
        }
        int count = 0;
        while (text[count] != 0) {
            count++;
        }
        if (count == 0) {
            return -1;
        }
        for (int pos = offset; pos <= *(int*)((nint)str + 4) - count; pos++) {
            if (_wcsnicmp(text, (char*)*(int*)str + pos, (uint)count) == 0) {
                return pos;
            }
        }
        return -1;
    }

    /// <summary>
    /// Is the case-sensitive wide search, using wcsncmp with the same bounds as
    /// IndexOfIgnoreCaseWide.
    /// </summary>
    internal static unsafe int IndexOfWide(DWString* str, char* text, int offset) {
        if (text == null) {
            return -1;
        }
        int count = 0;
        while (text[count] != 0) {
            count++;
        }
        if (count == 0) {
            return -1;
        }
        for (int pos = offset; pos <= *(int*)((nint)str + 4) - count; pos++) {
            if (wcsncmp(text, (char*)*(int*)str + pos, (uint)count) == 0) {
                return pos;
            }
        }
        return -1;
    }

    /// <summary>
    /// Grows the storage only when the capacity at offset 8 is not larger than newLen. The wide
    /// buffer is asked for newLen + 1 characters, leaving room for the terminator, and keeps the
    /// current length's contents. Afterwards the data pointer at offset 0 is repointed to the
    /// buffer's storage at offset 16, and the capacity becomes the buffer's count minus one.
    /// </summary>
    internal static unsafe void EnsureCapacity(DWString* str, int newLen) {
        if (*(int*)((nint)str + 8) <= newLen) {
            WideBuffer* buffer = (WideBuffer*)((nint)str + 12);
            EnsureWideCapacity(buffer, newLen + 1, *(int*)((nint)str + 4));
            *(int*)str = *(int*)((nint)str + 16);
            *(int*)((nint)str + 8) = *(int*)buffer - 1;
        }
    }

    /// <summary>
    /// Returns true without touching storage when the capacity already covers newLen. When growth
    /// fails, it returns false and leaves the pointer and capacity fields unchanged.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool TryEnsureCapacity(DWString* str, int newLen) {
        if (*(int*)((nint)str + 8) >= newLen) {
            return true;
        }
        WideBuffer* buffer = (WideBuffer*)((nint)str + 12);
        if (!TryEnsureWideCapacity(buffer, newLen + 1, *(int*)((nint)str + 4))) {
            return false;
        }
        *(int*)str = *(int*)((nint)str + 16);
        *(int*)((nint)str + 8) = *(int*)buffer - 1;
        return true;
    }

    /// <summary>
    /// Lowercases in place; the buffer size given is the length plus one for the terminator.
    /// </summary>
    internal static unsafe void ToLowerInPlaceWide(DWString* str) {
        _wcslwr_s((char*)*(int*)str, (uint)(*(int*)((nint)str + 4) + 1));
    }

    /// <summary>
    /// Uppercases in place with the same length-plus-terminator size as ToLowerInPlaceWide.
    /// </summary>
    internal static unsafe void ToUpperInPlaceWide(DWString* str) {
        _wcsupr_s((char*)*(int*)str, (uint)(*(int*)((nint)str + 4) + 1));
    }

    /// <summary>
    /// Is the case-sensitive wide form of ReplaceIgnoreCase: after each replacement the search
    /// restarts just past the inserted text, measured from the reloaded buffer address.
    /// </summary>
    internal static unsafe void ReplaceAllWide(DWString* str, char* from, char* to) {
        int fromLength = 0;
        while (from[fromLength] != 0) {
            fromLength++;
        }
        int toLength = 0;
        while (to[toLength] != 0) {
            toLength++;
        }
        char* found = wcsstr((char*)*(int*)str, from);
        while (found != null) {
            int pos = (int)(found - (char*)*(int*)str);
            RemoveRangeWide(str, pos, fromLength);
            InsertTextWide(str, to, pos);
            found = wcsstr((char*)*(int*)str + pos + toLength, from);
        }
    }

    /// <summary>
    /// Replaces only the first exact occurrence of from; if there is none, the string is unchanged.
    /// </summary>
    internal static unsafe void ReplaceFirstWide(DWString* str, char* from, char* to) {
        int fromLength = 0;
        while (from[fromLength] != 0) {
            fromLength++;
        }
        char* found = wcsstr((char*)*(int*)str, from);
        if (found != null) {
            int pos = (int)(found - (char*)*(int*)str);
            RemoveRangeWide(str, pos, fromLength);
            InsertTextWide(str, to, pos);
        }
    }

    /// <summary>
    /// Appends c one character at a time until the length reaches len. It does nothing when the
    /// string is already at least len long.
    /// </summary>
    internal static unsafe void PadRight(DWString* str, int len, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U2)] char c) {
        while (*(int*)((nint)str + 4) < len) {
            PutChar(str, c);
        }
    }

    internal static unsafe void TrimWide(DWString* str) {
        TrimTrailingWide(str);
        TrimLeadingWide(str);
    }

    internal static unsafe DWString* ReserveWide(DWString* str, int i) {
        EnsureCapacity(str, i);
        return str;
    }

    /// <summary>
    /// A null buffer counts as blank, and so does a string made only of ASCII whitespace.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool IsBlankWide(DWString* str) {
        char* p = (char*)*(int*)str;
        if (p == null) {
            return true;
        }
        while (*p != 0) {
            char ch = *p;
            if (!(ch == ' ' || (ch >= 9 && ch <= 13))) {
                return false;
            }
            p++;
        }
        return true;
    }

    /// <summary>
    /// Also treats Unicode spaces as blank: U+00A0, U+2000 through U+200A, U+205F and U+3000. The
    /// unsigned subtraction tests the 8192 to 8202 range with a single comparison.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool IsBlankUnicodeWide(DWString* str) {
        char* p = (char*)*(int*)str;
        if (p == null) {
            return true;
        }
        while (*p != 0) {
            int ch = *p;
            bool isSpace = ch == 32 || (ch >= 9 && ch <= 13);
            if (!isSpace && ch != 160 && (uint)(ch - 8192) > 10u && ch != 8287 && ch != 12288) {
                return false;
            }
            p++;
        }
        return true;
    }

    /// <summary>
    /// Cuts the filename at the first '?', dropping it and everything after it.
    /// </summary>
    internal static unsafe void StripQuery(DFilename* fileName) {
        sbyte* buffer = (sbyte*)*(int*)((nint)fileName + 12);
        sbyte* found = strchr(buffer, 63);
        if (found != null) {
            int pos = (int)(found - buffer);
            if (pos > -1) {
                TruncateString((DString*)fileName, pos);
            }
        }
    }

    /// <summary>
    /// Returns a pointer to the part after the last '\' or '/', the whole string if it has neither,
    /// or null for null or empty input. When fZeroLenOK is 0, the final character is not scanned,
    /// so a trailing separator is skipped. For example, with "a\b\" the result is "b\"; with a
    /// nonzero flag it would be the empty tail. A one-character input with the flag 0 gives null.
    /// </summary>
    internal static unsafe sbyte* GetFileNameStart(sbyte* fn, int fZeroLenOK) {
        if (fn == null || *fn == 0) {
            return null;
        }
        int last = 0;
        while (fn[last] != 0) {
            last++;
        }
        last = last - 1;
        if (fZeroLenOK == 0) {
            last = last - 1;
        }
        if (last < 0) {
            return null;
        }
        for (int i = last; i >= 0; i--) {
            if (fn[i] == 92 || fn[i] == 47) {
                return fn + i + 1;
            }
        }
        return fn;
    }

    /// <summary>
    /// Compares two extensions case-insensitively after dropping at most one leading '.' from each,
    /// so ".TXT" equals "txt".
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool ExtensionEquals(sbyte* first, sbyte* second) {
        if (*first == 46) {
            first++;
        }
        if (*second == 46) {
            second++;
        }
        return Ascii_stricmp(first, second) == 0;
    }

    /// <summary>
    /// Appends ext, inserting a '.' first when ext does not begin with one: "txt" and ".txt" both
    /// append ".txt". An empty ext appends just ".".
    /// </summary>
    internal static unsafe void SetExtension(DFilename* fileName, sbyte* ext) {
        if (*ext != 46) {
            AppendCharacter((DString*)fileName, 46);
        }
        int length = 0;
        while (ext[length] != 0) {
            length++;
        }
        AppendRaw((DString*)fileName, ext, length);
    }

    internal static unsafe void AssignPathAndTail(DFilename* fileName, DString* path, DString* tail) {
        AssignFilenameTail(fileName, tail);
        SetFilenameFolder(fileName, path);
    }

    /// <summary>
    /// Returns 1 for a UNC-style path: at least 4 characters, starting with exactly two
    /// backslashes, with another backslash later. For example, "\\srv\share" gives 1, while "\\srv"
    /// and "\\\x" give 0.
    /// </summary>
    internal static unsafe int IsUncPathWide(char* path) {
        if (path == null || *path == 0) {
            return 0;
        }
        int length = 0;
        while (path[length] != 0) {
            length++;
        }
        if (length < 4) {
            return 0;
        }
        if (path[0] == '\\' && path[1] == '\\') {
            if (path[2] == '\\') {
                return 0;
            }
            return wcschr(path + 2, '\\') != null ? 1 : 0;
        }
        return 0;
    }

    /// <summary>
    /// Is true if the name holds either a backslash or a forward slash anywhere.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool HasPathSeparator(DFilename* fileName) {
        return ContainsChar((DString*)fileName, (sbyte)92) || ContainsChar((DString*)fileName, (sbyte)47);
    }

    /// <summary>
    /// Returns 1 for an ASCII letter, then a colon, then a separator, as in "C:\" or "c:/". A bare
    /// "C:" is too short and gives 0.
    /// </summary>
    internal static unsafe int IsDrivePathWide(char* path) {
        if (path == null || *path == 0) {
            return 0;
        }
        int length = 0;
        while (path[length] != 0) {
            length++;
        }
        if (length < 3) {
            return 0;
        }
        int first = path[0];
        bool isLetter = (first >= 65 && first <= 90) || (first >= 97 && first <= 122);
        if (isLetter && path[1] == ':' && (path[2] == '\\' || path[2] == '/')) {
            return 1;
        }
        return 0;
    }

    /// <summary>
    /// A path that starts with a separator counts as rooted. Otherwise it is relative unless it is
    /// a drive path, a UNC path or accepted by IsWebType. The path must not be null, because it is
    /// read before any check.
    /// </summary>
    internal static unsafe int IsRelativePathWide(char* path) {
        if (*path == '\\' || *path == '/') {
            return 0;
        }
        if (IsDrivePathWide(path) == 0 && IsUncPathWide(path) == 0 && !IsWebType(path)) {
            return 1;
        }
        return 0;
    }

    /// <summary>
    /// Returns 1 only for exactly "..", and 0 for null.
    /// </summary>
    internal static unsafe int IsParentDirectoryName(sbyte* name) {
        if (name == null) {
            return 0;
        }
        int length = 0;
        while (name[length] != 0) {
            length++;
        }
        if (length == 2 && name[0] == 46 && name[1] == 46) {
            return 1;
        }
        return 0;
    }

    /// <summary>
    /// Returns 1 only for exactly ".", and 0 for null.
    /// </summary>
    internal static unsafe int IsCurrentDirectoryName(sbyte* name) {
        if (name == null) {
            return 0;
        }
        int length = 0;
        while (name[length] != 0) {
            length++;
        }
        if (length == 1 && name[0] == 46) {
            return 1;
        }
        return 0;
    }

    internal static unsafe int GetCount(TokenizedFilename* fileName) {
        return *(int*)fileName;
    }

    /// <summary>
    /// Returns null instead of calling GetStringAt when iPos is outside 0 to count minus one.
    /// </summary>
    internal static unsafe sbyte* GetComponent(TokenizedFilename* fileName, int iPos) {
        if (iPos >= 0 && iPos < *(int*)fileName) {
            return GetStringAt((DStringSet*)fileName, iPos);
        }
        return null;
    }

    internal static unsafe int GetRootLength(TokenizedFilename* fileName) {
        return *(int*)((nint)fileName + 36);
    }

    /// <summary>
    /// Matches "..\" or "../" at the start; p must have at least three readable bytes unless an
    /// earlier byte differs.
    /// </summary>
    internal static unsafe int StartsWithParentPrefix(sbyte* p) {
        if (p[0] == 46 && p[1] == 46 && (p[2] == 92 || p[2] == 47)) {
            return 1;
        }
        return 0;
    }

    internal static unsafe void SetExtensionWide(DWFilename* fileName, char* ext) {
        if (*ext != '.') {
            PutChar((DWString*)fileName, '.');
        }
        AppendWideText((DWString*)fileName, ext);
    }

    /// <summary>
    /// Sets are equal only when they hold the same number of entries and every pair at the same
    /// index matches byte for byte. The comparison is case-sensitive and depends on order.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool EqualsSet(DStringSet* set, DStringSet* other) {
        if (*(int*)set != *(int*)other) {
            return false;
        }
        for (int i = 0; i < *(int*)set; i++) {
            byte* mine = (byte*)GetStringAt(set, i);
            byte* theirs = (byte*)GetStringAt(other, i);
            int k = 0;
            while (mine[k] == theirs[k] && mine[k] != 0) {
                k++;
            }
            if (mine[k] != theirs[k]) {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Appends the entries separated by delimiter, which defaults to a space when it is 0. An entry
    /// containing the delimiter is wrapped in quote, unless quote is 0. For example, {"a b", "c"}
    /// with delimiter 0 and quote '"' gives "a b" in quotes followed by a space and c.
    /// </summary>
    internal static unsafe void JoinTo(DStringSet* set, DString* dest, sbyte delimiter, sbyte quote) {
        if (delimiter == 0) {
            delimiter = 32;
        }
        for (int i = 0; i < *(int*)set; i++) {
            if (i > 0) {
                AppendCharacter(dest, delimiter);
            }
            bool quoted = false;
            if (strchr(GetStringAt(set, i), (int)delimiter) != null) {
                quoted = true;
                if (quote != 0) {
                    AppendCharacter(dest, quote);
                }
            }
            sbyte* item = GetStringAt(set, i);
            if (item != null) {
                int length = 0;
                while (item[length] != 0) {
                    length++;
                }
                AppendRaw(dest, item, length);
            }
            if (quoted && quote != 0) {
                AppendCharacter(dest, quote);
            }
        }
    }

    /// <summary>
    /// Measures a list of NUL-terminated strings that ends with an empty string. The result counts
    /// the final extra NUL; for example, "ab\0c\0\0" gives 6, and a lone "\0" gives 1.
    /// </summary>
    internal static unsafe int GetMultiStringLength(sbyte* ptr) {
        sbyte* p = ptr;
        while (*p != 0) {
            while (*p != 0) {
                p++;
            }
            p++;
        }
        return (int)(p - ptr + 1);
    }

    /// <summary>
    /// Adds the name and value only when both are non-blank, so names and values stay paired at
    /// even and odd indexes.
    /// </summary>
    internal static unsafe void AddNamePair(DStringSet* set, sbyte* name, sbyte* value) {
        if (!strIsBlank(name) && !strIsBlank(value)) {
            AddString(set, name, -1);
            AddString(set, value, -1);
        }
    }

    /// <summary>
    /// Uses the same blank check as AddNamePair, adding the narrow strings through AddAnsiString
    /// into the wide set.
    /// </summary>
    internal static unsafe void AddNamePairToWideSet(DWStringSet* set, sbyte* name, sbyte* value) {
        if (!strIsBlank(name) && !strIsBlank(value)) {
            AddAnsiString(set, name);
            AddAnsiString(set, value);
        }
    }

    /// <summary>
    /// Looks up name case-insensitively and copies the entry right after it into value. It returns
    /// false when the name is missing or is the last entry.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool TryGetValue(DStringSet* set, sbyte* name, DString* value) {
        int nameIndex = IndexOfIgnoreCase(set, name);
        if (nameIndex < 0) {
            return false;
        }
        int valueIndex = nameIndex + 1;
        if (valueIndex >= *(int*)set) {
            return false;
        }
        AssignString(value, GetStringAt(set, valueIndex));
        return true;
    }

    /// <summary>
    /// Returns -1 for a blank entry; otherwise it uses atoi, so non-numeric text gives 0.
    /// </summary>
    internal static unsafe int GetIntAt(DStringSet* set, int i) {
        sbyte* item = GetStringAt(set, i);
        if (strIsBlank(item)) {
            return -1;
        }
        return atoi(item);
    }

    /// <summary>
    /// Clears the pointer after freeing, so a second call finds null and frees nothing.
    /// </summary>
    internal static unsafe void ReleaseStorage(DStringSet* set) {
        sbyte* buffer = (sbyte*)*(int*)((nint)set + 12);
        if (buffer != null) {
            ReleaseMemory(buffer);
            *(int*)((nint)set + 12) = 0;
        }
    }

    internal static unsafe int GetCount(DStringSet* set) {
        return *(int*)set;
    }

    /// <summary>
    /// Scans linearly for an exact, case-sensitive byte match and returns the first matching index,
    /// or -1.
    /// </summary>
    internal static unsafe int FindSortedIndex(DStringSet* set, sbyte* text) {
        for (int i = 0; i < *(int*)set; i++) {
            byte* item = (byte*)GetStringAt(set, i);
            byte* wanted = (byte*)text;
            int k = 0;
            while (wanted[k] == item[k] && wanted[k] != 0) {
                k++;
            }
            if (wanted[k] == item[k]) {
                return i;
            }
        }
        return -1;
    }

    internal static unsafe int IndexOfIgnoreCase(DStringSet* set, sbyte* text) {
        for (int i = 0; i < *(int*)set; i++) {
            if (Ascii_stricmp(text, GetStringAt(set, i)) == 0) {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Returns the first entry that begins with text. An empty text matches entry 0 whenever the
    /// set is non-empty.
    /// </summary>
    internal static unsafe int FindPrefixIndex(DStringSet* set, sbyte* text) {
        int length = 0;
        while (text[length] != 0) {
            length++;
        }
        for (int i = 0; i < *(int*)set; i++) {
            if (strncmp(text, GetStringAt(set, i), (uint)length) == 0) {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Returns the last entry that begins with text, scanning from the end.
    /// </summary>
    internal static unsafe int FindLastPrefixIndex(DStringSet* set, sbyte* text) {
        int length = 0;
        while (text[length] != 0) {
            length++;
        }
        for (int i = *(int*)set - 1; i >= 0; i--) {
            if (strncmp(text, GetStringAt(set, i), (uint)length) == 0) {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Returns the first entry that begins with text, ignoring case.
    /// </summary>
    internal static unsafe int FindPrefixIndexIgnoreCase(DStringSet* set, sbyte* text) {
        int length = 0;
        while (text[length] != 0) {
            length++;
        }
        for (int i = 0; i < *(int*)set; i++) {
            if (_strnicmp(text, GetStringAt(set, i), (uint)length) == 0) {
                return i;
            }
        }
        return -1;
    }

    internal static unsafe sbyte* GetBuffer(DStringSet* set) {
        return (sbyte*)*(int*)((nint)set + 12);
    }

    internal static unsafe int GetByteCount(DStringSet* set) {
        return *(int*)((nint)set + 4);
    }

    /// <summary>
    /// Appends each string of other in order; entries already in set are kept, so duplicates can
    /// result.
    /// </summary>
    internal static unsafe void AppendSet(DStringSet* set, DStringSet* other) {
        for (int i = 0; i < *(int*)other; i++) {
            AddString(set, GetStringAt(other, i), -1);
        }
    }

    /// <summary>
    /// Replaces the map's pair set at offset 40 with the string block at offset 52 of other, then
    /// rebuilds the lookup tables and returns map for chaining.
    /// </summary>
    internal static unsafe DStringMap* CopyFrom(DStringMap* map, DStringMap* other) {
        AssignStringBlock((DStringSet*)((nint)map + 40), (sbyte*)*(int*)((nint)other + 52), -1);
        BuildTables(map);
        return map;
    }

    internal static unsafe void AssignFrom(DStringMap* map, DStringMap* other) {
        AssignStringBlock((DStringSet*)((nint)map + 40), (sbyte*)*(int*)((nint)other + 52), -1);
        BuildTables(map);
    }

    /// <summary>
    /// Removes any existing entry for aName first, so each name appears once. It then appends the
    /// name and the value, with valueLen passed to AddString, and rebuilds the tables.
    /// </summary>
    internal static unsafe void AddEntry(DStringMap* map, sbyte* aName, sbyte* aValue, int valueLen) {
        RemoveKey(map, aName);
        DStringSet* pairs = (DStringSet*)((nint)map + 40);
        AddString(pairs, aName, -1);
        AddString(pairs, aValue, valueLen);
        BuildTables(map);
    }

    /// <summary>
    /// Loops over the pair count at offset 76 and compares each key case-insensitively. Pair i is
    /// stored at indexes 2i and 2i+1, so removing index 2i twice deletes the name and then the
    /// value that shifted into its place. Only the first match is removed, followed by a rebuild.
    /// </summary>
    internal static unsafe void RemoveKey(DStringMap* map, sbyte* aName) {
        for (int i = 0; i < *(int*)((nint)map + 76); i++) {
            if (Ascii_stricmp((sbyte*)*(int*)GetNarrowVectorSlot((NarrowPairStore*)map, i), aName) == 0) {
                DStringSet* pairs = (DStringSet*)((nint)map + 40);
                RemoveStringAt(pairs, i * 2);
                RemoveStringAt(pairs, i * 2);
                BuildTables(map);
                return;
            }
        }
    }
}
