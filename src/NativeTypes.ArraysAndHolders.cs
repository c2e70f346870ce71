using System.Runtime.InteropServices;

// Native helper structs that the code knows only under short names. Most are reached through raw
// 32-bit offsets, so they carry only their size; named fields sit at the offsets where the raw code
// reads the same data. "Minimum" marks a size that ends at the last field the code uses.

// ---- Owning holders: pointer at +0, owns flag at +4 (released only when the flag is set) ----

/// <summary>Owning holder of a DUtf8MemoryInputStream: pointer at +0, owns flag at +4 (ecm..ecz).</summary>
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal unsafe struct ka
{
}

/// <summary>Owning holder of a DMemoryInputStream: pointer at +0, owns flag at +4 (ecq..edc).</summary>
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal unsafe struct kb
{
}

/// <summary>Owning holder of a DFileInputStream: pointer at +0, owns flag at +4 (ecu..edf).</summary>
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal unsafe struct kc
{
}

/// <summary>Owning holder of a DStreamBase (CReader64_From_Stream.pStream): owns flag at +4 (dnp..dny).</summary>
[StructLayout(LayoutKind.Explicit, Size = 8)]
internal unsafe struct ef
{
    [FieldOffset(0)] public DStreamBase* pointer;
}

/// <summary>Owning holder of a CFileInputStream: pointer at +0, owns flag at +4 (InitStreamHolder, SetStream).</summary>
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal unsafe struct ot
{
}

/// <summary>Owning holder of an HttpReader.CHttpReader (CSpider +1584): pointer at +0, owns flag at +4.</summary>
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal unsafe struct HttpReaderHolder
{
}

/// <summary>
/// Owning holder of a 56-byte MemAllocatorInternal.CAllocatedBlockTable, created on first use:
/// pointer at +0, owns flag at +4 (BlockTableGetOrCreate, BlockTableReset).
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal unsafe struct LazyBlockTableHolder
{
}

/// <summary>
/// Owning holder of a 140-byte MemAllocator.CAllocatedBlockTable: pointer at +0, owns flag at +4;
/// Arenas.CMemAllocatorMT holds two, at +40 and +48 (epr, erc, AllocatorReset).
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal unsafe struct mc
{
}

/// <summary>Holder of the reader of a CWriterToTemp (+444): CReader pointer at +0, flag at +4.</summary>
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal unsafe struct acv
{
}

/// <summary>Holder of the temp-file writer of a CWriterToTemp (+432, up to the pointer at +440): pointer at +0.</summary>
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal unsafe struct acw
{
}

/// <summary>Base of ach that makes its CInputStreamBuffer (hpn).</summary>
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal unsafe struct acg
{
}

/// <summary>Owning holder of a CInputStreamBuffer: acg base, pointer at +8, owns flag at +12 (hpd, hpo).</summary>
[StructLayout(LayoutKind.Sequential, Size = 16)]
internal unsafe struct ach
{
}

/// <summary>Allocator part of ez: the IAllocator the block list comes from (dph, dqg, dqh).</summary>
[StructLayout(LayoutKind.Explicit, Size = 8)]
internal unsafe struct ek
{
    [FieldOffset(4)] public IAllocator* pAlloc;
}

/// <summary>
/// Owning holder of a memory stream's block list, laid out as MemoryStreamSuballocator.en: ek base,
/// list at +8, owns flag at +12 (dpi..dqq).
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 16)]
internal unsafe struct ez
{
    [FieldOffset(4)] public IAllocator* pAlloc;
    [FieldOffset(8)] public MemoryStreamSuballocator.el* pData;
}

// ---- Allocator references: one IAllocator pointer ----

/// <summary>Allocator of a ly array (ly +56): the IAllocator pointer (AllocatorRefInit, eoz).</summary>
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal unsafe struct lz
{
}

/// <summary>Allocator of a ly array (ly +56), allocating side (eoo).</summary>
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal unsafe struct lx
{
}

/// <summary>Allocator of a HashNodeBlockPtrArray: the IAllocator pointer (had, hbf).</summary>
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal unsafe struct px
{
}

/// <summary>Allocator of a HashNodeBlockPtrArray (HashNodeBlockPtrArray +56), allocating side (HashNodePtrAllocatorAlloc).</summary>
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal unsafe struct HashNodeBlockPtrAllocator
{
}

/// <summary>Allocator of an ey array (ey.internalInfo), allocating side (drh).</summary>
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal unsafe struct eo
{
}

// ---- Buffers and strings ----

/// <summary>
/// Byte buffer with an owns flag (DString +4 up to its length at +24): IAllocator at +4, capacity
/// at +8, data at +12, owns flag at +16 (dum, duq, CharBufferReserve, AttachBuffer).
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 20)]
internal unsafe struct AllocByteBuffer
{
}

/// <summary>Allocator part of AllocByteBuffer: the IAllocator at +4 that CharAllocate allocates from (hqh).</summary>
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal unsafe struct ByteBufferAllocator
{
}

/// <summary>
/// UTF-16 buffer at the start of a DWString, the same layout as AllocByteBuffer; the DWString text
/// pointer follows at +20 (fkq, fkr).
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 20)]
internal unsafe struct mz
{
}

/// <summary>uint buffer, the same layout as AllocByteBuffer: count at +8, data at +12, owns flag at +16 (UintArray*).</summary>
[StructLayout(LayoutKind.Sequential, Size = 20)]
internal unsafe struct lv
{
}

/// <summary>Char32String storage: text at +0, length at +4, capacity at +8, lv buffer at +12 (StringBuf*).</summary>
[StructLayout(LayoutKind.Sequential, Size = 32)]
internal unsafe struct lw
{
}

/// <summary>Char8String storage: text at +0, length at +4, capacity at +8, AllocByteBuffer at +12 (hpf, hpg, hpl).</summary>
[StructLayout(LayoutKind.Sequential, Size = 32)]
internal unsafe struct acf
{
}

/// <summary>
/// String with an AllocByteBuffer at +80 whose capacity and data are mirrored at +4 and +12 (hpa,
/// hps, hpx); minimum.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 100)]
internal unsafe struct ace
{
}

/// <summary>
/// Byte buffer that may own its data (CCharBufferBase64.x_buffer, DMemoryInputStream +1996): byte
/// count at +0, data at +4, owns flag at +8 (dtq, dqb, dot).
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 12)]
internal unsafe struct eu
{
    [FieldOffset(0)] public int byteCapacity;
    [FieldOffset(4)] public sbyte* pDataAlloc;
    [FieldOffset(8)] public bool ownsData;
}

/// <summary>UTF-16 buffer that may own its data: count at +0, characters at +4, owns flag at +8 (grz..gsl).</summary>
[StructLayout(LayoutKind.Sequential, Size = 12)]
internal unsafe struct qd
{
}

/// <summary>malloc'ed UTF-16 array: data at +0, length at +4, capacity at +8 (hkj..hkm).</summary>
[StructLayout(LayoutKind.Sequential, Size = 12)]
internal unsafe struct uj
{
}

/// <summary>
/// 512-byte text with its length at +512 (the two messages of DFileException, at +32 and +548).
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 516)]
internal unsafe struct ju
{
}

/// <summary>A first byte cleared as an empty text, and a count; minimum (drw, dsn, dso).</summary>
[StructLayout(LayoutKind.Explicit, Size = 8)]
internal unsafe struct io
{
    [FieldOffset(4)] public int grow;
}

/// <summary>A DString (36 bytes) assigned through DStringAssignText and DStringCopyFrom.</summary>
[StructLayout(LayoutKind.Sequential, Size = 36)]
internal unsafe struct jg
{
}

// ---- Arrays: capacity +0, count +4, data +8, fallback item +12, fill flag after it ----

/// <summary>int array: count at +4, data at +8, fallback slot at +12 (dni, dow, hns).</summary>
[StructLayout(LayoutKind.Explicit, Size = 20)]
internal unsafe struct dz
{
    [FieldOffset(4)] public int bytesUsed;
    [FieldOffset(8)] public int* data;
    [FieldOffset(12)] public int fallbackItem;
}

/// <summary>
/// int array (CXmlReader +56 up to +76; CAllocatedBlockTable +20 up to +40): capacity +0, count +4,
/// data +8, fallback +12.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 20)]
internal unsafe struct IntArray
{
}

/// <summary>Array of strings (CAllocatedBlockTable +0, before the IntArray at +20): count +4, data +8, fallback +12.</summary>
[StructLayout(LayoutKind.Sequential, Size = 20)]
internal unsafe struct AllocatedBlockArray
{
}

/// <summary>Array of Component pointers: count +4, data +8, fallback +12 (ComponentArray*).</summary>
[StructLayout(LayoutKind.Sequential, Size = 20)]
internal unsafe struct pe
{
}

/// <summary>long array: capacity, count, data; the 8-byte fallback item follows at +16 (LongArray*).</summary>
[StructLayout(LayoutKind.Explicit, Size = 32)]
internal unsafe struct kp
{
    [FieldOffset(0)] public int mCapacity;
    [FieldOffset(4)] public int mEndOfData;
    [FieldOffset(8)] public long* mData;
}

/// <summary>
/// Array of 160-byte IndexLibraryEntry (start of CIndexLibrary): fallback entry at +12, fill flag
/// at +172.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 176)]
internal unsafe struct ls
{
}

/// <summary>Array of 72-byte CMacroTableItem: fallback item at +12, fill flag at +84 (enh).</summary>
[StructLayout(LayoutKind.Explicit, Size = 88)]
internal unsafe struct lq
{
    [FieldOffset(0)] public int aSize;
    [FieldOffset(8)] public CMacroTableItem* fItems;
}

/// <summary>Array of 76-byte CStemmingRule: fallback rule at +12, fill flag at +88.</summary>
[StructLayout(LayoutKind.Explicit, Size = 92)]
internal unsafe struct lr
{
    [FieldOffset(0)] public int aSize;
    [FieldOffset(4)] public int fEnd;
    [FieldOffset(8)] public CStemmingRule* fRules;
    [FieldOffset(88)] public int fAllocSize;
}

/// <summary>Array of 136-byte CUserThesaurusItem: fallback item at +12, fill flag at +148.</summary>
[StructLayout(LayoutKind.Explicit, Size = 152)]
internal unsafe struct lo
{
    [FieldOffset(0)] public int aSize;
    [FieldOffset(4)] public int fEnd;
    [FieldOffset(8)] public CUserThesaurusItem* fItem;
    [FieldOffset(148)] public int fAllocSize;
}

/// <summary>Array of 460-byte CTextFieldTableItem: fallback item at +12, fill flag at +472.</summary>
[StructLayout(LayoutKind.Explicit, Size = 476)]
internal unsafe struct ln
{
    [FieldOffset(0)] public int aSize;
    [FieldOffset(4)] public int fEnd;
    [FieldOffset(8)] public CTextFieldTableItem* fItems;
    [FieldOffset(472)] public int fAllocSize;
}

/// <summary>Array of 176-byte CSplitRulesTableItem: fallback item at +12, fill flag at +188.</summary>
[StructLayout(LayoutKind.Explicit, Size = 192)]
internal unsafe struct lm
{
    [FieldOffset(0)] public int aSize;
    [FieldOffset(4)] public int fEnd;
    [FieldOffset(8)] public CSplitRulesTableItem* fItems;
    [FieldOffset(188)] public int fAllocSize;
}

/// <summary>
/// Array of 744-byte HttpReader.CHttpCrawlSpec (CWebDataSource +5952 up to +6720): fallback item at
/// +16, fill flag at +760 (SiteListAt, SiteListFillDefaults).
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 768)]
internal unsafe struct CrawlSpecArray
{
}

/// <summary>Fixed array of 100 ints at +4 with a fallback slot at +404 (evc, evd).</summary>
[StructLayout(LayoutKind.Sequential, Size = 408)]
internal unsafe struct mj
{
}

// ---- Arrays with a fallback switch: capacity +4, count +8, data +12, fallback +16, set flag +20 ----

/// <summary>int array (epp, epw, eqa).</summary>
[StructLayout(LayoutKind.Sequential, Size = 24)]
internal unsafe struct me
{
}

/// <summary>int array written count first (hns), the same layout as me.</summary>
[StructLayout(LayoutKind.Sequential, Size = 24)]
internal unsafe struct ol
{
}

/// <summary>Array of strings (epo, erj, erm).</summary>
[StructLayout(LayoutKind.Sequential, Size = 24)]
internal unsafe struct md
{
}

/// <summary>Block pointers of an mk array (mk +52) (PtrArrayElement, hdf).</summary>
[StructLayout(LayoutKind.Sequential, Size = 24)]
internal unsafe struct ml
{
}

/// <summary>Block pointers of a FilenameFilterSegArray (FilenameFilterSegArray +52) (hal, hap, hbg).</summary>
[StructLayout(LayoutKind.Sequential, Size = 24)]
internal unsafe struct pm
{
}

/// <summary>Block pointers of a po array (po +52) (FileDatePtrArray*).</summary>
[StructLayout(LayoutKind.Sequential, Size = 24)]
internal unsafe struct pp
{
}

/// <summary>Block pointers of an oq array (oq +52) (GetPointerAt, GetPointerSlot).</summary>
[StructLayout(LayoutKind.Sequential, Size = 24)]
internal unsafe struct os
{
}

// ---- Arrays with an allocator: capacity +0, count +4, data +8, fallback +12, flags +16/+17, allocator +56 ----

/// <summary>Array of string-array pointers (PtrPtrArray*, eop, eos).</summary>
[StructLayout(LayoutKind.Sequential, Size = 60)]
internal unsafe struct ly
{
}

/// <summary>Segment pointers of a HashNodeSegArray (HashNodeSegArray +56) (HashNodePtrArray*, hac).</summary>
[StructLayout(LayoutKind.Sequential, Size = 60)]
internal unsafe struct HashNodeBlockPtrArray
{
}

/// <summary>Page pointers of a paged array (dpv..drk).</summary>
[StructLayout(LayoutKind.Explicit, Size = 60)]
internal unsafe struct ey
{
    [FieldOffset(0)] public int allocatedSize;
    [FieldOffset(4)] public int size;
    [FieldOffset(8)] public sbyte*** data;
    [FieldOffset(12)] public sbyte** fallbackPage;
    [FieldOffset(56)] public eo internalInfo;
}

/// <summary>
/// Paged array of text pointers, 256 per page (1024-byte pages): the page count it holds (drl,
/// drn). Sized as MemoryStreamSuballocator.el (112 bytes) less its trailing count.
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 108)]
internal unsafe struct ep
{
    [FieldOffset(60)] public int pageCount;
}

/// <summary>List of text pointers: an ep paged array and the item count (dqd..dqn), as MemoryStreamSuballocator.el.</summary>
[StructLayout(LayoutKind.Sequential, Size = 112)]
internal unsafe struct fb
{
    public ep array;
    public int size;
}

// ---- Segmented arrays: block size, count and the block pointers; fallback item after the flags ----

/// <summary>
/// Segmented int array (start of HttpReader.CCrawlList, up to its hash table at +120): capacity +40,
/// block size +44, count +48, block pointers (ml) +52, block count +60, owns flag +112.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 120)]
internal unsafe struct mk
{
}

/// <summary>
/// Segmented array of 96-byte ZipDirEntry (CZipDirectoryReader +424): inline block +36, capacity
/// +40, block size +44, count +48, block pointers (os) +52, block count +60, fallback entry +120.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 216)]
internal unsafe struct oq
{
}

/// <summary>
/// Segmented array of 304-byte CFilenameFilter (HttpReader.CWebFilter +360): capacity +40, block
/// size +44, count +48, block pointers (pm) +52, block count +60, owns flag +112, fallback +116.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 420)]
internal unsafe struct FilenameFilterSegArray
{
}

/// <summary>
/// Segmented array of DFileDate: capacity +40, block size +44, count +48, block pointers (pp) +52,
/// block count +60, fallback date +116.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 124)]
internal unsafe struct po
{
}

/// <summary>
/// Segmented array of strings (DStringTable +56, up to its end at +184): first block +40, capacity
/// +44, block size +48, count +52 (DStringTable +108), block pointers (HashNodeBlockPtrArray) +56,
/// block count +60, owns flag +120, free-each-item flag +121, fallback +124.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 128)]
internal unsafe struct StringSegArray
{
}

/// <summary>
/// Segmented array of CStringHashTable.HashNode pointers (CStringHashTable +176), the same layout
/// as StringSegArray.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 128)]
internal unsafe struct HashNodeSegArray
{
}

// ---- Random numbers ----

/// <summary>
/// Mersenne twister state: two 624-word halves, the index of the next word, and the mask of the
/// first tempering step (MersenneSeed, MersenneNext, MersenneRefill*).
/// </summary>
[StructLayout(LayoutKind.Sequential)]
internal unsafe struct lk
{
    public fixed int mSeeds[1248];
    public int sbuf;
    public int mTemperMask;
}

/// <summary>The engine lk is reached through; the same layout (MersenneInitDefault, MersenneNext).</summary>
[StructLayout(LayoutKind.Explicit, Size = 5000)]
internal unsafe struct li
{
    [FieldOffset(4996)] public int mTemperMask;
}

/// <summary>Uniform int distribution: lower bound and upper bound (UniformIntInit, UniformIntNext).</summary>
[StructLayout(LayoutKind.Sequential)]
internal unsafe struct lh
{
    public int mMin;
    public int mMax;
}

/// <summary>Uniform int distribution with its parameter type, the same layout as lh.</summary>
[StructLayout(LayoutKind.Sequential)]
internal unsafe struct lj
{
    public int mMin;
    public int mMax;

    [StructLayout(LayoutKind.Sequential)]
    internal unsafe struct param_type
    {
        public int mMin;
        public int mMax;
    }
}

/// <summary>Random source over a li engine (RngInit, RngNext*).</summary>
[StructLayout(LayoutKind.Sequential)]
internal unsafe struct ll
{
    public Generator g;

    [StructLayout(LayoutKind.Sequential)]
    internal unsafe struct Generator
    {
        public li* mEng;
    }
}

// ---- Library helpers seen only in pass-through functions ----

/// <summary>
/// Empty allocator-like object (hks, hky); the same functions exist for std.ha in the API part.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 1)]
internal unsafe struct kz
{
}

/// <summary>
/// String value as std.string_val: 16-byte inline buffer, then size and capacity, the capacity
/// read at +20 with 15 as the inline limit (hle, hlg, hlh; IsLargeString).
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 24)]
internal unsafe struct kw
{
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    internal unsafe struct _Bxty
    {
    }
}

/// <summary>24-byte string base (hli), the counterpart of NativeBuffer24 in the API part.</summary>
[StructLayout(LayoutKind.Sequential, Size = 24)]
internal unsafe struct jm
{
}
