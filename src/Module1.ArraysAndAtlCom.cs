/*
 * Low-level helpers that work on native struct layouts through fixed byte offsets, covering
 * segmented and flat arrays, two-byte flags, string and filename copies, ATL string, BSTR,
 * VARIANT, handle and registry-key helpers, and thin wrappers over Win32 and C runtime calls.
 * Segmented arrays (mk, FilenameFilterSegArray) keep an embedded block list at +52, a block count
 * at +60, a capacity at +40, a block size at +44 and an item count at +48, and they grow in whole
 * blocks. Flat arrays (ml, pm) keep capacity at +4, count at +8 and data at +12, and they grow
 * when an index is written. Several copy helpers move ownership by reading a field and then
 * zeroing it in the source. Pointers are read and written as 32-bit ints here, so these layouts
 * assume 4-byte pointers.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using ATL;
using std;

internal partial class Module1
{
  /// <summary>
  /// Tears down an mk segmented array. Each block pointer below the block count at +60 is deleted
  /// and its slot nulled, and then +36, the block count, the capacity and the item count are zeroed
  /// so the array reads as empty. With zero blocks nothing is freed, but the fields are still
  /// reset.
  /// </summary>
  internal static unsafe void gzp(mk* array)
  {
    int index = 0;
    // The guard is needed because the do-while runs its body once before testing, and with no
    // blocks there is nothing to delete.
    if (0 < *(int*) ((IntPtr) (void*) array + 60))
    {
      // The block list is an ml flat array embedded at offset 52, so the ml accessors can index it
      // directly.
      mk* blocks = (mk*) ((IntPtr) (void*) array + 52);
      do
      {
        // The slot is read through PtrArrayElement and then nulled through hdf, so the slot does
        // not keep a pointer to freed memory.
        delete((void*)*(int*) PtrArrayElement((ml*) blocks, index));
        *(int*) hdf((ml*) blocks, index) = 0;
        index = index + 1;
      }
      while (index < *(int*) ((IntPtr) (void*) array + 60));
    }
    *(int*) ((IntPtr) (void*) array + 36) = 0;
    *(int*) ((IntPtr) (void*) array + 60) = 0;
    *(int*) ((IntPtr) (void*) array + 40) = 0;
    *(int*) ((IntPtr) (void*) array + 48) = 0;
  }

  /// <summary>
  /// Ensures capacity for at least newSize items, with a minimum of 2. Growth is in whole blocks of
  /// the size stored at +44, minus the blocks already held at +60. For example, newSize 10 with
  /// block size 4 and one block held asks for 3 - 1 = 2 blocks. FilterSegArrayAddBlocks is only reached when FilterSegArrayTryAddBlocks
  /// reports it did not satisfy the request.
  /// </summary>
  internal static unsafe void FilterSegArrayReserve(FilenameFilterSegArray* array, int newSize)
  {
    if (newSize < 2)
      newSize = 2;
    if (newSize <= *(int*) ((IntPtr) (void*) array + 40))
      return;
    int blockSize = *(int*) ((IntPtr) (void*) array + 44);
    // The item count is rounded up to whole blocks and the blocks already held are subtracted, so
    // only the shortfall is requested.
    int count = (newSize + blockSize - 1) / blockSize - *(int*) ((IntPtr) (void*) array + 60);
    if (FilterSegArrayTryAddBlocks(array, count))
      return;
    // The fallback gets an item count (blocks times block size), while FilterSegArrayTryAddBlocks
    // gets a block count.
    FilterSegArrayAddBlocks(array, *(int*) ((IntPtr) (void*) array + 44) * count);
  }

  /// <summary>
  /// Same teardown as gzp, but for filter arrays: each live entry is released through hag with
  /// argument 3 instead of a plain delete, and then the slot and the four header fields are zeroed.
  /// </summary>
  internal static unsafe void gzw(FilenameFilterSegArray* array)
  {
    int index = 0;
    if (0 < *(int*) ((IntPtr) (void*) array + 60))
    {
      FilenameFilterSegArray* blocks = (FilenameFilterSegArray*) ((IntPtr) (void*) array + 52);
      do
      {
        CFilenameFilter* filenameFilterPtr;
        // Null slots are skipped, so hag only ever receives a non-null filter pointer.
        if ((filenameFilterPtr = (CFilenameFilter*) *(int*) hap((pm*) blocks, index)) != null)
          hag(filenameFilterPtr, 3U);
        *(int*) hal((pm*) blocks, index) = 0;
        index = index + 1;
      }
      while (index < *(int*) ((IntPtr) (void*) array + 60));
    }
    *(int*) ((IntPtr) (void*) array + 36) = 0;
    *(int*) ((IntPtr) (void*) array + 60) = 0;
    *(int*) ((IntPtr) (void*) array + 40) = 0;
    *(int*) ((IntPtr) (void*) array + 48) = 0;
  }

  /// <summary>
  /// Frees the pm data buffer at +12 if there is one and nulls the pointer. Capacity and count are
  /// left as they are, and a second call does nothing because the pointer is already zero.
  /// </summary>
  internal static unsafe void gzy(pm* array)
  {
    uint data;
    if ((data = (uint) *(int*) ((IntPtr) (void*) array + 12)) == 0U)
      return;
    delete((void*)data);
    *(int*) ((IntPtr) (void*) array + 12) = 0;
  }

  /// <summary>
  /// Clears the byte at +4 and the first pointer field. Nothing is freed.
  /// </summary>
  internal static unsafe void gzz(HttpReaderHolder* item)
  {
    *(sbyte*) ((IntPtr) (void*) item + 4) = (sbyte) 0;
    *(int*) (void*) item = 0;
  }

  /// <summary>
  /// Sets up the pm fallback slot: the value pointed to is stored at +16, +20 is set to 1 to mark
  /// the slot as present, and the count is emptied. When an index is out of range, hap returns this
  /// slot.
  /// </summary>
  internal static unsafe void haa(pm* array, CFilenameFilter** value)
  {
    *(int*) ((IntPtr) (void*) array + 16) = *(int*) value;
    *(int*) ((IntPtr) (void*) array + 20) = 1;
    *(int*) ((IntPtr) (void*) array + 8) = 0;
  }

  internal static unsafe void hab(FilenameFilterSegArray* array) => haj(array, 0);

  /// <summary>
  /// Same setup as haa for a HashNodeBlockPtrArray, with the value at +12, a byte marker at +16 and
  /// the count at +4.
  /// </summary>
  internal static unsafe void hac(HashNodeBlockPtrArray* array, CStringHashTable.HashNode*** value)
  {
    *(int*) ((IntPtr) (void*) array + 12) = *(int*) value;
    *(sbyte*) ((IntPtr) (void*) array + 16) = (sbyte) 1;
    *(int*) ((IntPtr) (void*) array + 4) = 0;
  }

  /// <summary>
  /// Stores the allocator pointer in the holder's first field and returns the holder so the call
  /// can be chained.
  /// </summary>
  internal static unsafe px* had(px* holder, IAllocator* aAllocator)
  {
    *(int*) (void*) holder = (int) aAllocator;
    return holder;
  }

  internal static unsafe void hae(HashNodeSegArray* array) => HashNodeSegArrayTrim(array, 0);

  /// <summary>
  /// Same fallback-slot setup as haa, for ml.
  /// </summary>
  internal static unsafe void haf(ml* array, int** value)
  {
    *(int*) ((IntPtr) (void*) array + 16) = *(int*) value;
    *(int*) ((IntPtr) (void*) array + 20) = 1;
    *(int*) ((IntPtr) (void*) array + 8) = 0;
  }

  /// <summary>
  /// Write indexer for pm. A negative index goes to hbe and the data base is returned. If the index
  /// is at or past capacity, capacity grows to i+1 (haz first, hbd only if haz fails), and if it is
  /// at or past the count, hbb raises the count to i+1. For example, with capacity 4 and count 2, i
  /// = 5 grows both to 6 and returns the data base plus 20 bytes.
  /// </summary>
  internal static unsafe CFilenameFilter** hal(pm* array, int i)
  {
    if (i < 0)
    {
      hbe(array, i);
      return (CFilenameFilter**) *(int*) ((IntPtr) (void*) array + 12);
    }
    if (i >= *(int*) ((IntPtr) (void*) array + 4))
    {
      int newSize = i + 1;
      if (!haz(array, newSize))
        hbd(array, newSize);
    }
    // This runs after the capacity step, so the count is raised only once the buffer has room for
    // it.
    if (i >= *(int*) ((IntPtr) (void*) array + 8))
      hbb(array, i + 1);
    // Each element is a 4-byte slot counted from the data base.
    return (CFilenameFilter**) (i * 4 + *(int*) ((IntPtr) (void*) array + 12));
  }

  /// <summary>
  /// Reserves pm capacity. haz is tried first and hbd runs only when haz reports failure.
  /// </summary>
  internal static unsafe void ham(pm* array, int newSize)
  {
    if (haz(array, newSize))
      return;
    hbd(array, newSize);
  }

  internal static unsafe void han(pm* array) => *(int*) ((IntPtr) (void*) array + 8) = 0;

  internal static unsafe int hao(pm* array) => *(int*) ((IntPtr) (void*) array + 8);

  /// <summary>
  /// Read indexer for pm, which never grows the array. An in-range index returns its element.
  /// Otherwise the fallback slot at +16 is returned when +20 is set, and if it is not set, hbe is
  /// called and the data base is returned.
  /// </summary>
  internal static unsafe CFilenameFilter** hap(pm* array, int i)
  {
    if (i >= 0 && i < *(int*) ((IntPtr) (void*) array + 8))
      return (CFilenameFilter**) (i * 4 + *(int*) ((IntPtr) (void*) array + 12));
    if (*(int*) ((IntPtr) (void*) array + 20) != 0)
      return (CFilenameFilter**) ((IntPtr) (void*) array + 16);
    hbe(array, i);
    return (CFilenameFilter**) *(int*) ((IntPtr) (void*) array + 12);
  }

  /// <summary>
  /// Bounds test against the segmented array's capacity field at +40, not against its item count.
  /// </summary>
  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool haq(FilenameFilterSegArray* array, int i) => i >= 0 && i < *(int*) ((IntPtr) (void*) array + 40);

  internal static unsafe void hau(HashNodeBlockPtrArray* array) => *(int*) ((IntPtr) (void*) array + 4) = 0;

  internal static unsafe void haw(ml* array) => *(int*) ((IntPtr) (void*) array + 8) = 0;

  /// <summary>
  /// Bounds test against the pm count, so only indices 0 to count-1 pass.
  /// </summary>
  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool hba(pm* array, int i) => i >= 0 && i < *(int*) ((IntPtr) (void*) array + 8);

  internal static unsafe CFilenameFilter** hbc(pm* array, int i) => hap(array, i);

  internal static unsafe void hbf(px* holder, CStringHashTable.HashNode** pData, int aCount)
  {
  }

  /// <summary>
  /// Replaces the pm buffer: the old data at +12 is freed, tempNewArray is installed and aSize
  /// becomes the capacity. The count is not changed and nothing is copied here, so elements to keep
  /// must already be in tempNewArray.
  /// </summary>
  internal static unsafe void hbg(pm* array, int aSize, CFilenameFilter** tempNewArray)
  {
    uint data;
    if ((data = (uint) *(int*) ((IntPtr) (void*) array + 12)) != 0U)
    {
      delete((void*)data);
      *(int*) ((IntPtr) (void*) array + 12) = 0;
    }
    *(int*) ((IntPtr) (void*) array + 12) = (int) tempNewArray;
    *(int*) ((IntPtr) (void*) array + 4) = aSize;
  }

  /// <summary>
  /// Copies the three string sets at offsets 0, 100 and 200 and the int at 300 from aFilenameFilter
  /// into result.
  /// </summary>
  internal static unsafe void hbh(
    CFilenameFilter* result,
    CFilenameFilter* aFilenameFilter)
  {
    StringSetAssign((DStringSet*) result, (DStringSet*) aFilenameFilter);
    StringSetAssign((DStringSet*) ((IntPtr) (void*) result + 100), (DStringSet*) ((IntPtr) (void*) aFilenameFilter + 100));
    StringSetAssign((DStringSet*) ((IntPtr) (void*) result + 200), (DStringSet*) ((IntPtr) (void*) aFilenameFilter + 200));
    *(int*) ((IntPtr) (void*) result + 300) = *(int*) ((IntPtr) (void*) aFilenameFilter + 300);
  }

  /// <summary>
  /// Same copy as hbh, returning result so the call can be chained.
  /// </summary>
  internal static unsafe CFilenameFilter* hbi(
    CFilenameFilter* result,
    CFilenameFilter* aFilenameFilter)
  {
    hbh(result, aFilenameFilter);
    return result;
  }

  internal static unsafe void hbm(DWString* aW, char* s)
  {
    WStringAssignText(aW, s);
  }

  internal static unsafe ATL.WideCString* AtlStringInit(ATL.WideCString* result, ATL.IAtlStringMgr* pStringMgr)
  {
    AtlStringBaseInit((ATL.WideCStringBase*) result, pStringMgr);
    return result;
  }

  internal static unsafe void hbo(
    ATL.WideCStringBase* strResult,
    char* psz1,
    int nLength1,
    char* psz2,
    int nLength2)
  {
    uint size2;
    // Concatenates two UTF-16 runs into strResult. Lengths are in characters and the byte counts
    // passed to hem are twice that. For example, 3 + 4 characters reserve 7 and copy 6 and 8
    // bytes. CStringSetLength then fixes the final length at the sum.
    int length = nLength1 + nLength2;
    // Gets a writable buffer in strResult that holds at least the combined length.
    char* charGap0 = AtlStringPrepareWrite(strResult, length);
    gsq((void*) charGap0, (uint) (nLength1 * 2), (void*) psz1, (uint) (nLength1 * 2));
    // The second run starts right after the first, at an offset of 2*nLength1 bytes.
    gsq((void*) ((IntPtr) (void*) charGap0 + 2 * nLength1), size2 = (uint) (nLength2 * 2), (void*) psz2, size2);
    CStringSetLength(strResult, length);
  }

  /// <summary>
  /// Formats with no output buffer and a size of zero, and returns the count that the runtime
  /// reports. Any negative result becomes -1. The runtime's printf option bits are ORed with 6
  /// before the call.
  /// </summary>
  internal static unsafe int hbs(char* pszFormat, sbyte* args)
  {
    int written = __stdio_common_vswprintf((ulong) (*(long*) __local_stdio_printf_options() | 6L), null, 0U, pszFormat, 0, args);
    int result;
    if (written < 0)
      result = -1;
    else
      result = written;
    return result;
  }

  /// <summary>
  /// Formats into pszBuffer, which holds nLength characters, through the bounds-checked runtime
  /// call with option bits ORed with 4. Any negative result becomes -1.
  /// </summary>
  internal static unsafe int hbt(char* pszBuffer, uint nLength, char* pszFormat, sbyte* args)
  {
    int written = __stdio_common_vswprintf_s((ulong) (*(long*) __local_stdio_printf_options() | 4L), pszBuffer, nLength, pszFormat, 0, args);
    int result;
    if (written < 0)
      result = -1;
    else
      result = written;
    return result;
  }

  /// <summary>
  /// FindChar looks for character code 35 in the URL text. A result of -1 or less means it was not
  /// found and the URL is left unchanged; otherwise the position is passed to fbl.
  /// </summary>
  internal static unsafe void hby(DUrl* url)
  {
    int position;
    if ((position = FindChar((DString*) url, (sbyte) 35)) <= -1)
      return;
    fbl((DString*) url, position);
  }

  /// <summary>
  /// A DFlag is two bytes. Byte 0 marks the flag as assigned (hca, hcb and hcc set it, hcf and hcg
  /// clear it), and byte 1 holds the value. This test is true only when the flag is assigned and
  /// its value is false.
  /// </summary>
  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool hbz(DFlag* flag)
  {
    byte isFalse = *(byte*) (void*) flag != (byte) 0 ? (*(byte*) ((IntPtr) (void*) flag + 1) == (byte) 0 ? (byte) 1 : (byte) 0) : (byte) 0;
    return isFalse != (byte) 0;
  }

  /// <summary>
  /// Assigns true and returns true.
  /// </summary>
  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool hca(DFlag* flag)
  {
    *(sbyte*) (void*) flag = (sbyte) 1;
    *(sbyte*) ((IntPtr) (void*) flag + 1) = (sbyte) 1;
    return true;
  }

  /// <summary>
  /// Assigns false and returns false, so the call can be used directly as a false return value.
  /// </summary>
  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool hcb(DFlag* flag)
  {
    *(sbyte*) (void*) flag = (sbyte) 1;
    *(sbyte*) ((IntPtr) (void*) flag + 1) = (sbyte) 0;
    return false;
  }

  /// <summary>
  /// Assigns v and returns it. Both branches mark the flag as assigned.
  /// </summary>
  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool hcc(DFlag* flag, [MarshalAs(UnmanagedType.U1)] bool v)
  {
    if (v)
    {
      *(sbyte*) (void*) flag = (sbyte) 1;
      *(sbyte*) ((IntPtr) (void*) flag + 1) = (sbyte) 1;
    }
    else
    {
      *(sbyte*) (void*) flag = (sbyte) 1;
      *(sbyte*) ((IntPtr) (void*) flag + 1) = (sbyte) 0;
    }
    return v;
  }

  /// <summary>
  /// Reports only whether the flag is assigned and ignores its value.
  /// </summary>
  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool hcd(DFlag* flag)
  {
    int isSet = *(byte*) (void*) flag != (byte) 0 ? 1 : 0;
    return isSet != 0;
  }

  /// <summary>
  /// Returns the narrow text pointer stored at +32 of the URL.
  /// </summary>
  internal static unsafe sbyte* hce(DUrl* url) => (sbyte*) *(int*) ((IntPtr) (void*) url + 32);

  /// <summary>
  /// Returns the flag to the unassigned state, with both bytes zero.
  /// </summary>
  internal static unsafe void hcf(DFlag* flag)
  {
    *(sbyte*) (void*) flag = (sbyte) 0;
    *(sbyte*) ((IntPtr) (void*) flag + 1) = (sbyte) 0;
  }

  internal static unsafe DFlag* hcg(DFlag* flag)
  {
    *(sbyte*) (void*) flag = (sbyte) 0;
    *(sbyte*) ((IntPtr) (void*) flag + 1) = (sbyte) 0;
    return flag;
  }

  /// <summary>
  /// Copies other's text pointer at +32 into a through fum and returns a.
  /// </summary>
  internal static unsafe DUrl* hch(DUrl* a, DUrl* other)
  {
    fum(a, (sbyte*) *(int*) ((IntPtr) (void*) other + 32));
    return a;
  }

  internal static unsafe long hci(long* _Time) => _time64(_Time);

  internal static unsafe NumImage* ikd(NumImage* image, int value)
  {
    I64_to_A(value, (sbyte*) image, 64, 10);
    return image;
  }

  /// <summary>
  /// Returns the wide text pointer held at +20 of the converter.
  /// </summary>
  internal static unsafe char* hcj(CUiStringFromUtf8* str) => (char*) *(int*) ((IntPtr) (void*) str + 20);

  internal static unsafe int MoveFile(char* lpExistingFileName, char* lpNewFileName)
  {
    return MoveFileW(lpExistingFileName, lpNewFileName);
  }

  internal static unsafe CFileException* hcl(CFileException* result)
  {
    fas((DString*) result, (char) 127);
    return result;
  }

  internal static unsafe ATL.WideCString* AtlStringInit(ATL.WideCString* result, char* pch, int nLength, ATL.IAtlStringMgr* pStringMgr)
  {
    AtlStringBaseInit((ATL.WideCStringBase*) result, pch, nLength, pStringMgr);
    return result;
  }

  internal static unsafe int CreateDirectory(char* lpPathName, _SECURITY_ATTRIBUTES* lpSecurityAttributes)
  {
    return CreateDirectoryW(lpPathName, lpSecurityAttributes);
  }

  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool hcp(DString* a, sbyte* other)
  {
    return hco(a, other);
  }

  /// <summary>
  /// Looks up the named node in the selection. If it is missing, the method returns -1 and leaves
  /// *value untouched. Otherwise any nonzero integer value gives true, so "2" gives true and "0"
  /// gives false.
  /// </summary>
  internal static unsafe int enq(
    CXmlReader* a,
    CXmlReader.Selection* subset,
    sbyte* name,
    bool* value)
  {
    sbyte* nodeVal;
    if ((nodeVal = enq(a, subset, name)) == null)
      return -1;
    *value = XmlIntVal(nodeVal) != 0;
    return 0;
  }

  /// <summary>
  /// Parses the node text with _atoi64. Text that does not start with digits yields 0, which cannot
  /// be told apart from a real zero.
  /// </summary>
  internal static unsafe int enq(CXmlReader* a, CXmlReader.Selection* subset, sbyte* name, long* value)
  {
    sbyte* nodeVal;
    if ((nodeVal = enq(a, subset, name)) == null)
      return -1;
    *value = _atoi64(nodeVal);
    return 0;
  }

  /// <summary>
  /// Writes the bool as the integer 1 or 0.
  /// </summary>
  internal static unsafe void esc(CXmlMaker* a, sbyte* name, [MarshalAs(UnmanagedType.U1)] bool value)
  {
    ikp(a, name, value ? 1 : 0);
  }

  internal static unsafe int** hcq(ml* a, int i) => PtrArrayElement(a, i);

  internal static unsafe void hcs(mk* array) => hcr(array, 0);

  /// <summary>
  /// Always empties the item count at +48. It also calls hcr(array, 0), but only when the byte at
  /// +112 is nonzero.
  /// </summary>
  internal static unsafe void hct(mk* array)
  {
    *(int*) ((IntPtr) (void*) array + 48) = 0;
    if (*(sbyte*) ((IntPtr) (void*) array + 112) == (sbyte) 0)
      return;
    hcr(array, 0);
  }

  internal static unsafe int hcx(ml* array) => *(int*) ((IntPtr) (void*) array + 8);

  internal static unsafe void hcy(ml* array, int size)
  {
  }

  /// <summary>
  /// Frees the ml data buffer at +12 if there is one and nulls it, in the same way as gzy does for
  /// pm.
  /// </summary>
  internal static unsafe void hcz(ml* a)
  {
    uint data;
    if ((data = (uint) *(int*) ((IntPtr) (void*) a + 12)) == 0U)
      return;
    delete((void*)data);
    *(int*) ((IntPtr) (void*) a + 12) = 0;
  }

  /// <summary>
  /// Installs a new ml buffer after freeing the old one, in the same way as hbg. The count is left
  /// unchanged.
  /// </summary>
  internal static unsafe void hda(ml* a, int aSize, int** tempNewArray)
  {
    uint data;
    if ((data = (uint) *(int*) ((IntPtr) (void*) a + 12)) != 0U)
    {
      delete((void*)data);
      *(int*) ((IntPtr) (void*) a + 12) = 0;
    }
    *(int*) ((IntPtr) (void*) a + 12) = (int) tempNewArray;
    *(int*) ((IntPtr) (void*) a + 4) = aSize;
  }

  /// <summary>
  /// Reserves ml capacity. hdb is tried first and hdc runs only when hdb reports failure.
  /// </summary>
  internal static unsafe void hdd(ml* a, int newSize)
  {
    if (hdb(a, newSize))
      return;
    hdc(a, newSize);
  }

  /// <summary>
  /// Write indexer for ml, working as hal does for pm. A negative index goes to evm, capacity grows
  /// through hdb or hdc, and the count grows through hde to i+1.
  /// </summary>
  internal static unsafe int** hdf(ml* a, int i)
  {
    if (i < 0)
    {
      evm(a, i);
      return (int**) *(int*) ((IntPtr) (void*) a + 12);
    }
    if (i >= *(int*) ((IntPtr) (void*) a + 4))
    {
      int newSize = i + 1;
      if (!hdb(a, newSize))
        hdc(a, newSize);
    }
    if (i >= *(int*) ((IntPtr) (void*) a + 8))
      hde(a, i + 1);
    return (int**) (i * 4 + *(int*) ((IntPtr) (void*) a + 12));
  }

  /// <summary>
  /// Same block-rounded growth as FilterSegArrayReserve, for mk arrays: minimum 2, no work when capacity at +40
  /// already suffices.
  /// </summary>
  internal static unsafe void hdi(mk* a, int newSize)
  {
    if (newSize < 2)
      newSize = 2;
    if (newSize <= *(int*) ((IntPtr) (void*) a + 40))
      return;
    int blockSize = *(int*) ((IntPtr) (void*) a + 44);
    int count = (newSize + blockSize - 1) / blockSize - *(int*) ((IntPtr) (void*) a + 60);
    if (hdg(a, count))
      return;
    hdh(a, *(int*) ((IntPtr) (void*) a + 44) * count);
  }

  /// <summary>
  /// Appends one int. The method reserves count+1 items, raises the count at +48 and writes *aInt
  /// to the new last index through evp. For example, a count of 5 reserves 6, sets the count to 6
  /// and writes index 5.
  /// </summary>
  internal static unsafe void hdj(mk* a, int* aInt)
  {
    hdi(a, *(int*) ((IntPtr) (void*) a + 48) + 1);
    *(int*) ((IntPtr) (void*) a + 48) = *(int*) ((IntPtr) (void*) a + 48) + 1;
    int count = *(int*) ((IntPtr) (void*) a + 48);
    *evp(a, count -= 1) = *aInt;
  }

  /// <summary>
  /// Measures a NUL-terminated string by hand and passes pointer and length to the buffer overload.
  /// For example, "abc" gives 3, and a null s gives a length of 0.
  /// </summary>
  internal static unsafe void ggd(CWriter* a, sbyte* s)
  {
    int length;
    if (s != null)
    {
      sbyte* end = s;
      if (*s != (sbyte) 0)
      {
        do
        {
          ++end;
        }
        while (*end != (sbyte) 0);
      }
      length = (int) (end - s);
    }
    else
      length = 0;
    ggd(a, (void*) s, length);
  }

  /// <summary>
  /// Opens filename on the file input stream embedded at +240 and returns -1 if that fails. On
  /// success the buffer is attached to that stream's reader through hnz with 0.
  /// </summary>
  internal static unsafe int hdk(CInputFileBuffer* a, sbyte* filename)
  {
    CInputFileBuffer* stream = (CInputFileBuffer*) ((IntPtr) (void*) a + 240);
    if (hol((CFileInputStream*) stream, filename) == -1)
      return -1;
    hnz((CInputStreamBuffer*) a, GetReaderStream((dtsInputStreamReader*) stream), 0);
    return 0;
  }

  /// <summary>
  /// Returns the length reported by the reader embedded at +80.
  /// </summary>
  internal static unsafe long hdq(CInputStreamBuffer* a)
  {
    return GetReaderLength((dtsInputStreamReader*) ((IntPtr) (void*) a + 80));
  }

  /// <summary>
  /// When the long at +56 is non-negative, the result is that value plus the int at +44; a negative
  /// value gives 0. For example, 100 and 20 give 120.
  /// </summary>
  internal static unsafe long hds(CInputStreamBuffer* a)
  {
    long position;
    return (position = *(long*) ((IntPtr) (void*) a + 56)) >= 0L ? *(int*) ((IntPtr) (void*) a + 44) + position : 0L;
  }

  /// <summary>
  /// Calls hyh on the embedded reader with 1000 and returns its result.
  /// </summary>
  internal static unsafe int hdt(CInputStreamBuffer* a)
  {
    return hyh((dtsInputStreamReader*) ((IntPtr) (void*) a + 80), 1000);
  }

  internal static unsafe int hdx(CWriter* a) => 1;

  internal static unsafe int hed(CWriterToFile* a) => DFileIsOpen((DFile*) ((IntPtr) (void*) a + 72));

  internal static unsafe void hef(CWriterToFile* writer)
  {
    hee((CWriter*) writer);
  }

  /// <summary>
  /// Passes 65536 to heh and then zeroes the 64-bit field at +232.
  /// </summary>
  internal static unsafe void hei(CWriterToFile* a)
  {
    heh((CWriter*) a, 65536);
    *(long*) ((IntPtr) (void*) a + 232) = 0L;
  }

  /// <summary>
  /// Clears the three string sets. The int at +300, which hbh copies, is not touched.
  /// </summary>
  internal static unsafe void hek(CFilenameFilter* a)
  {
    StringSetClear((DStringSet*) a);
    StringSetClear((DStringSet*) ((IntPtr) (void*) a + 100));
    StringSetClear((DStringSet*) ((IntPtr) (void*) a + 200));
  }

  internal static unsafe int DeleteFile(char* lpFileName) => DeleteFileW(lpFileName);

  /// <summary>
  /// Checked copy. A source size of zero returns 0 before any checks, even with null pointers. A
  /// null destination or source sets errno to 22, calls the invalid-parameter handler and returns
  /// 22. A destination smaller than the source returns 34 with nothing copied, so for example 8
  /// against 10 fails. Otherwise memmove copies, which handles overlapping ranges.
  /// </summary>
  internal static unsafe int hel(
    void* _Destination,
    uint _DestinationSize,
    void* _Source,
    uint _SourceSize)
  {
    if (_SourceSize == 0U)
      return 0;
    if (_Destination == null)
    {
      *_errno() = 22;
      _invalid_parameter_noinfo();
      return 22;
    }
    if (_Source == null)
    {
      *_errno() = 22;
      _invalid_parameter_noinfo();
      return 22;
    }
    if (_DestinationSize < _SourceSize)
    {
      *_errno() = 34;
      _invalid_parameter_noinfo();
      return 34;
    }
    memmove(_Destination, _Source, _SourceSize);
    return 0;
  }

  internal static unsafe CSFilename* gsp(CSFilename* filename, ATL.WideCString* source)
  {
    // Copies the source string into the filename through fwf and returns the filename.
    fwf((ATL.WideCStringBase*) filename, (ATL.WideCStringBase*) source);
    return filename;
  }

  internal static unsafe void hen()
  {
    AtlGetStringMgr();
  }

  /// <summary>
  /// Initializes the filename as an empty string bound to the string manager returned by
  /// AtlGetStringMgr.
  /// </summary>
  internal static unsafe CSFilename* SFilenameInit(CSFilename* filename)
  {
    ATL.IAtlStringMgr* stringMgra = AtlGetStringMgr();
    AtlStringBaseInit((ATL.WideCStringBase*) filename, stringMgra);
    return filename;
  }

  /// <summary>
  /// Placement form: it allocates nothing and returns _Where.
  /// </summary>
  internal static unsafe void* @new(
    uint size,
    void* _Where,
    ad.__clr_placement_new_t placement)
  {
    return _Where;
  }

  internal static unsafe void delete(
    void* pointer,
    void* place,
    ad.__clr_placement_new_t placement)
  {
  }

  internal static unsafe ATL.qp* heq(ATL.qp* result, char* value) => result;

  internal static unsafe ATL.qr* her(ATL.qr* result, char* value) => result;

  internal static unsafe ATL.qt* hes(ATL.qt* result, char* value) => result;

  internal static unsafe ATL.qv* het(ATL.qv* result, char* value) => result;

  internal static unsafe ATL.qx* heu(ATL.qx* result, char* value) => result;

  internal static unsafe ATL.qz* hev(ATL.qz* result, char* value) => result;

  internal static unsafe ATL.rb* hew(ATL.rb* result, char* value) => result;

  internal static unsafe ATL.rd* hex(ATL.rd* result, char* value) => result;

  internal static unsafe ATL.rf* hey(ATL.rf* result, char* value) => result;

  internal static unsafe ATL.rh* hez(ATL.rh* result, char* value) => result;

  internal static unsafe ATL.rj* hfa(ATL.rj* result, char* value) => result;

  internal static unsafe ATL.rl* hfb(ATL.rl* result, char* value) => result;

  internal static unsafe ATL.rn* hfc(ATL.rn* result, char* value) => result;

  internal static unsafe ATL.rp* hfd(ATL.rp* result, char* value) => result;

  internal static unsafe ATL.rr* hfe(ATL.rr* result, char* value) => result;

  internal static unsafe ATL.rt* hff(ATL.rt* result, char* value) => result;

  internal static unsafe ATL.rv* hfg(ATL.rv* result, char* value) => result;

  internal static unsafe ATL.rx* hfh(ATL.rx* result, char* value) => result;

  internal static unsafe ATL.rz* hfi(ATL.rz* result, char* value) => result;

  internal static unsafe ATL.sb* hfj(ATL.sb* result, char* value) => result;

  internal static unsafe ATL.sd* hfk(ATL.sd* result, char* value) => result;

  internal static unsafe ATL.sf* hfl(ATL.sf* result, char* value) => result;

  internal static unsafe ATL.sh* hfm(ATL.sh* result, char* value) => result;

  internal static unsafe void hfo(ATL.CComCriticalSection* section)
  {
  }

  /// <summary>
  /// A nonzero return from ijs means success and yields 0. On failure the last Win32 error becomes
  /// an HRESULT: values that are zero or negative as an int pass through unchanged, and positive
  /// ones keep their low 16 bits ORed with 0x80070000, so error 5 gives 0x80070005.
  /// </summary>
  internal static unsafe int hfp(ATL.CComCriticalSection* section)
  {
    int result = 0;
    if (ijs((_RTL_CRITICAL_SECTION*) section, 0U, 0U) != 0)
      return result;
    uint lastError;
    uint hresult = (int) (lastError = GetLastError()) <= 0 ? lastError : lastError & ushort.MaxValue | 2147942400U;
    result = (int) hresult;
    return result;
  }

  /// <summary>
  /// Deletes the critical section and returns 0 without checking anything.
  /// </summary>
  internal static unsafe int hfq(ATL.CComCriticalSection* section)
  {
    DeleteCriticalSection((_RTL_CRITICAL_SECTION*) section);
    return 0;
  }

  /// <summary>
  /// Reads the instance handle stored at +4 of the module.
  /// </summary>
  internal static unsafe HINSTANCE__* hfr(ATL.CAtlBaseModule* module)
  {
    return (HINSTANCE__*) *(int*) ((IntPtr) (void*) module + 4);
  }

  /// <summary>
  /// Deep copy: the BSTR bytes are duplicated with their byte length. A null source gives a null
  /// result. A non-null source that yields null counts as an allocation failure and is passed to
  /// ThrowHResult.
  /// </summary>
  [SpecialName]
  internal static unsafe ATL.CComBSTR* hfv(ATL.CComBSTR* result, ATL.CComBSTR* src)
  {
    char* cchGap0 = hfw(src);
    *(int*) (void*) result = (int) cchGap0;
    if (*(int*) (void*) src != 0 && cchGap0 == null)
      ThrowHResult(-2147024882);
    return result;
  }

  /// <summary>
  /// Duplicates the BSTR using its byte length, so embedded zero characters and an odd byte length
  /// are kept. A null source returns null without allocating.
  /// </summary>
  internal static unsafe char* hfw(ATL.CComBSTR* bstr)
  {
    uint source;
    if ((source = (uint) *(int*) (void*) bstr) == 0U)
      return null;
    return SysAllocStringByteLen((void*) source, SysStringByteLen(source));
  }

  /// <summary>
  /// True when the BSTR pointer is null.
  /// </summary>
  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool hfx(ATL.CComBSTR* bstr)
  {
    return (byte) (*(int*) (void*) bstr == 0 ? 1 : 0) != (byte) 0;
  }

  /// <summary>
  /// The type is cleared before VariantCopy so that nothing stale is released. On failure the
  /// variant is left as an error variant (type 10) holding the HRESULT before ThrowHResult is called.
  /// </summary>
  [SpecialName]
  internal static unsafe ATL.CComVariant* hhe(ATL.CComVariant* result, ATL.CComVariant* varSrc)
  {
    *(short*) (void*) result = (short) 0;
    int hr;
    if ((hr = VariantCopy((tagVARIANT*) result, (tagVARIANT*) varSrc)) < 0)
    {
      *(short*) (void*) result = (short) 10;
      *(int*) ((IntPtr) (void*) result + 8) = hr;
      ThrowHResult(hr);
    }
    return result;
  }

  /// <summary>
  /// Unlike hhg, this returns the VariantCopy HRESULT and throws nothing.
  /// </summary>
  internal static unsafe int hhf(ATL.CComVariant* variant, tagVARIANT* pSrc)
  {
    return VariantCopy((tagVARIANT*) variant, pSrc);
  }

  /// <summary>
  /// On copy failure the variant is turned into an error variant (type 10) carrying hr before ThrowHResult,
  /// so it never keeps a half-copied value.
  /// </summary>
  internal static unsafe void hhg(ATL.CComVariant* variant, tagVARIANT* pSrc)
  {
    int hr;
    if ((hr = VariantCopy((tagVARIANT*) variant, pSrc)) >= 0)
      return;
    *(short*) (void*) variant = (short) 10;
    *(int*) ((IntPtr) (void*) variant + 8) = hr;
    ThrowHResult(hr);
  }

  /// <summary>
  /// Move: the handle is taken from pH and pH is zeroed, so only result holds it afterwards.
  /// </summary>
  [SpecialName]
  internal static unsafe ATL.CHandle* hhh(ATL.CHandle* result, ATL.CHandle* pH)
  {
    void* handle = (void*) *(int*) (void*) pH;
    *(int*) (void*) pH = 0;
    *(int*) (void*) result = (int) handle;
    return result;
  }

  /// <summary>
  /// Stores h directly and overwrites the previous value.
  /// </summary>
  internal static unsafe void hhi(ATL.CHandle* handle, void* h)
  {
    *(int*) (void*) handle = (int) h;
  }

  /// <summary>
  /// Detaches the handle: the value is returned and the field is zeroed, so the caller becomes its
  /// holder.
  /// </summary>
  internal static unsafe void* hhj(ATL.CHandle* handle)
  {
    int value = *(int*) (void*) handle;
    *(int*) (void*) handle = 0;
    return (void*) value;
  }

  internal static unsafe ATL.CAtlReleaseManagedClassFactories* hht(
    ATL.CAtlReleaseManagedClassFactories* factories)
  {
    return factories;
  }

  /// <summary>
  /// Registers hhw with _atexit_m so it runs at exit.
  /// </summary>
  internal static unsafe void hhv() => _atexit_m((delegate*<void>) &hhw);

  /// <summary>
  /// Move: the key, WOW64 flags and transaction manager are copied to result and all three source
  /// fields are zeroed.
  /// </summary>
  [SpecialName]
  internal static unsafe ATL.CRegKey* hhx(ATL.CRegKey* result, ATL.CRegKey* key)
  {
    HKEY__* hKey = (HKEY__*) *(int*) (void*) key;
    uint samWow64 = (uint) *(int*) ((IntPtr) (void*) key + 4);
    ATL.CAtlTransactionManager* transactionManager = (ATL.CAtlTransactionManager*) *(int*) ((IntPtr) (void*) key + 8);
    *(int*) (void*) key = 0;
    *(int*) ((IntPtr) (void*) key + 4) = 0;
    *(int*) ((IntPtr) (void*) key + 8) = 0;
    *(int*) (void*) result = (int) hKey;
    *(int*) ((IntPtr) (void*) result + 4) = (int) samWow64;
    *(int*) ((IntPtr) (void*) result + 8) = (int) transactionManager;
    return result;
  }

  /// <summary>
  /// Detaches the key handle, clears all three fields and returns the handle.
  /// </summary>
  internal static unsafe HKEY__* hhy(ATL.CRegKey* key)
  {
    int hKey = *(int*) (void*) key;
    *(int*) (void*) key = 0;
    *(int*) ((IntPtr) (void*) key + 4) = 0;
    *(int*) ((IntPtr) (void*) key + 8) = 0;
    return (HKEY__*) hKey;
  }

  /// <summary>
  /// Attaches hKey and clears the other two fields.
  /// </summary>
  internal static unsafe void hhz(ATL.CRegKey* key, HKEY__* hKey)
  {
    *(int*) (void*) key = (int) hKey;
    *(int*) ((IntPtr) (void*) key + 4) = 0;
    *(int*) ((IntPtr) (void*) key + 8) = 0;
  }

  /// <summary>
  /// Returns -2147024809 if pWinModule is null or its first int is not 44. Otherwise the int at +28
  /// is zeroed and the critical section embedded at +4 is initialized through hfp, whose result is
  /// returned.
  /// </summary>
  internal static unsafe int hib(ATL._ATL_WIN_MODULE70* pWinModule)
  {
    if (pWinModule == null)
      return -2147024809;
    if (*(int*) (void*) pWinModule != 44)
      return -2147024809;
    *(int*) ((IntPtr) (void*) pWinModule + 28) = 0;
    return hfp((ATL.CComCriticalSection*) ((IntPtr) (void*) pWinModule + 4));
  }

  internal static unsafe void hic() => AtlGetStringMgr();

  internal static unsafe void hie(std.exception_ptr* exception)
  {
    __ExceptionPtrDestroy((void*) exception);
  }

  /// <summary>
  /// Zeroes both words of result before __ExceptionPtrCopy fills it in.
  /// </summary>
  [SpecialName]
  internal static unsafe std.exception_ptr* hif(
    std.exception_ptr* result,
    std.exception_ptr* _Rhs)
  {
    *(int*) (void*) result = 0;
    *(int*) ((IntPtr) (void*) result + 4) = 0;
    __ExceptionPtrCopy((void*) result, (void*) _Rhs);
    return result;
  }

  /// <summary>
  /// Resizes result to other's bit count at +4 and copies count/32+1 words of 4 bytes each. For
  /// example, 31 bits copy 1 word and 32 bits copy 2 words. A count of zero skips the copy.
  /// </summary>
  [SpecialName]
  internal static unsafe DBitVector* hin(DBitVector* result, DBitVector* other)
  {
    ResizeBitVector(result, *(int*) ((IntPtr) (void*) other + 4));
    int count;
    if ((count = *(int*) ((IntPtr) (void*) other + 4)) != 0)
      memmove((void*) *(int*) (void*) result, (void*) *(int*) (void*) other, (uint) ((count / 32 + 1) * 4));
    return result;
  }

  /// <summary>
  /// Same copy as hin, into an existing vector.
  /// </summary>
  internal static unsafe void hio(DBitVector* vector, DBitVector* other)
  {
    ResizeBitVector(vector, *(int*) ((IntPtr) (void*) other + 4));
    int count;
    if ((count = *(int*) ((IntPtr) (void*) other + 4)) == 0)
      return;
    memmove((void*) *(int*) (void*) vector, (void*) *(int*) (void*) other, (uint) ((count / 32 + 1) * 4));
  }

  internal static unsafe void his(_Container_base0* container)
  {
  }

  internal static unsafe void hit(_Container_base0* container, _Container_base0* other)
  {
  }

  internal static unsafe void hiu(_Container_base0* container, _Fake_allocator* allocator)
  {
  }

  /// <summary>
  /// Copies the first field and clears the one at +4.
  /// </summary>
  [SpecialName]
  internal static unsafe _Iterator_base12* hiv(_Iterator_base12* result, _Iterator_base12* _Right)
  {
    *(int*) ((IntPtr) (void*) result + 4) = 0;
    *(int*) (void*) result = *(int*) (void*) _Right;
    return result;
  }

  /// <summary>
  /// Copies only the first field and leaves +4 as it was.
  /// </summary>
  internal static unsafe _Iterator_base12* hiw(_Iterator_base12* result, _Iterator_base12* _Right)
  {
    *(int*) (void*) result = *(int*) (void*) _Right;
    return result;
  }

  /// <summary>
  /// Copies a wide string between buffers and writes at most 32766 characters plus a terminator.
  /// remaining starts at 32767 and a character is copied only while its old value is above 1, so a
  /// 40000-character source stops at 32766. If the source is null and the target is not, an empty
  /// string is written; if the target is null, nothing is written.
  /// </summary>
  internal static unsafe void hjj(TCFilenameBuf* to, TCFilenameBuf* from)
  {
    int remaining = 32767;
    char* source = (char*) *(int*) (void*) from;
    char* target = (char*) *(int*) (void*) to;
    if (source != null)
    {
      if (target != null)
      {
        ushort ch;
        if ((ch = *(ushort*) source) != (ushort) 0)
        {
          do
          {
            int left = remaining;
            remaining += -1;
            if (left > 1)
            {
              *(ushort*) target = ch;
              ++target;
              ++source;
              ch = *(ushort*) source;
            }
            else
              break;
          }
          while (ch != (ushort) 0);
        }
        *(short*) target = (short) 0;
      }
    }
    else
    {
      if (target == null)
        return;
      *(short*) target = (short) 0;
    }
  }

  [SpecialName]
  internal static unsafe TCFilenameBuf* eii(TCFilenameBuf* result, TCFilenameBuf* other)
  {
    *(int*) (void*) result = 0;
    hjj(result, other);
    return result;
  }

  /// <summary>
  /// Same bounded copy as hjj, for WFilenameBuf.
  /// </summary>
  internal static unsafe void hjk(WFilenameBuf* to, WFilenameBuf* from)
  {
    int remaining = 32767;
    char* source = (char*) *(int*) (void*) from;
    char* target = (char*) *(int*) (void*) to;
    if (source != null)
    {
      if (target != null)
      {
        ushort ch;
        if ((ch = *(ushort*) source) != (ushort) 0)
        {
          do
          {
            int left = remaining;
            remaining += -1;
            if (left > 1)
            {
              *(ushort*) target = ch;
              ++target;
              ++source;
              ch = *(ushort*) source;
            }
            else
              break;
          }
          while (ch != (ushort) 0);
        }
        *(short*) target = (short) 0;
      }
    }
    else
    {
      if (target == null)
        return;
      *(short*) target = (short) 0;
    }
  }

  [SpecialName]
  internal static unsafe WFilenameBuf* hjl(WFilenameBuf* result, WFilenameBuf* other)
  {
    *(int*) (void*) result = 0;
    hjk(result, other);
    return result;
  }

  /// <summary>
  /// Zeroes the short at 0 and the five bytes at 2 to 6 before FileDateCopy fills them in.
  /// </summary>
  [SpecialName]
  internal static unsafe DFileDate* dza(DFileDate* result, DFileDate* other)
  {
    *(short*) (void*) result = (short) 0;
    *(sbyte*) ((IntPtr) (void*) result + 2) = (sbyte) 0;
    *(sbyte*) ((IntPtr) (void*) result + 3) = (sbyte) 0;
    *(sbyte*) ((IntPtr) (void*) result + 4) = (sbyte) 0;
    *(sbyte*) ((IntPtr) (void*) result + 5) = (sbyte) 0;
    *(sbyte*) ((IntPtr) (void*) result + 6) = (sbyte) 0;
    FileDateCopy((dtsFileDate*) result, (dtsFileDate*) other);
    return result;
  }

  /// <summary>
  /// Copies the text from other and then calls StringPropertyRefresh on result.
  /// </summary>
  internal static unsafe DStringProperty* edp(
    DStringProperty* result,
    DStringProperty* other)
  {
    AssignFrom((DString*) result, (DString*) other);
    StringPropertyRefresh(result);
    return result;
  }

  [SpecialName]
  internal static unsafe NumUtils.sbool* hjm(NumUtils.sbool* result, NumUtils.sbool* init)
  {
    *(byte*) (void*) result = *(byte*) (void*) init;
    return result;
  }

  /// <summary>
  /// Copies 16 bytes starting at +12 and the int at +28. The first 12 bytes of target are not
  /// touched.
  /// </summary>
  internal static unsafe void hjo(
    MemAllocator.overwrite_exception* target,
    MemAllocator.overwrite_exception* other)
  {
    memmove((void*) ((IntPtr) (void*) target + 12), (void*) ((IntPtr) (void*) other + 12), 16U);
    *(int*) ((IntPtr) (void*) target + 28) = *(int*) ((IntPtr) (void*) other + 28);
  }

  /// <summary>
  /// Copies two ints, at +0 and +4.
  /// </summary>
  [SpecialName]
  internal static unsafe cboutput* hjr(cboutput* result, cboutput* other)
  {
    *(int*) (void*) result = *(int*) (void*) other;
    *(int*) ((IntPtr) (void*) result + 4) = *(int*) ((IntPtr) (void*) other + 4);
    return result;
  }

  /// <summary>
  /// Copies the string table and then the int at +184.
  /// </summary>
  internal static unsafe void hjv(CStringGrid* grid, CStringGrid* other)
  {
    hjs((DStringTable*) grid, (DStringTable*) other);
    *(int*) ((IntPtr) (void*) grid + 184) = *(int*) ((IntPtr) (void*) other + 184);
  }

  /// <summary>
  /// Copies the int at +36, the string set at +40 and the int at +140, then the base string, and
  /// returns item.
  /// </summary>
  internal static unsafe CFileTypeTableItem* hjx(
    CFileTypeTableItem* item,
    CFileTypeTableItem* other)
  {
    *(int*) ((IntPtr) (void*) item + 36) = *(int*) ((IntPtr) (void*) other + 36);
    StringSetAssign((DStringSet*) ((IntPtr) (void*) item + 40), (DStringSet*) ((IntPtr) (void*) other + 40));
    *(int*) ((IntPtr) (void*) item + 140) = *(int*) ((IntPtr) (void*) other + 140);
    AssignFrom((DString*) item, (DString*) other);
    return item;
  }
}
