/*
 * Wraps native search-engine structures in managed classes. Converters copies native strings, int
 * arrays, key/value lists, dates and result records into .NET values. DisposableObject gives
 * derived wrappers a two-phase cleanup that runs each phase at most once. SearchResults,
 * NetJobBase, IndexCache and FileConverter each own a block of native memory obtained through
 * Module1, either in their constructors or on first use, and hand it back to Module1 when it is
 * replaced or disposed. Accessors on these wrappers usually refresh or load the native data,
 * convert it, and end with GC.KeepAlive so the wrapper stays reachable until the native read is
 * done. ExtractionOptions and DataSource are plain managed holders of settings and per-document
 * values.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Threading;

namespace evveVan.Engine
{
  internal partial class Converters
  {
    
    /// <summary>
    /// Copies count ints from the native buffer into a new managed array, reading element i at byte
    /// offset i*4 from data. For count 3 the reads come from data+0, data+4 and data+8. A count of
    /// 0 yields an empty array without touching data, so data may then be null. A negative count
    /// makes the array allocation throw an OverflowException before any read.
    /// </summary>
    public static unsafe int[] MakeNetArray(int* data, int count)
    {
      int[] managedArray = new int[count];
      
      int i = 0;
      if (0 < count)
      {
        do
        {
          managedArray[i] = *(int*) ((IntPtr) data + i * 4);
          ++i;
        }
        while (i < count);
      }
      return managedArray;
    }

    /// <summary>
    /// Builds a managed SearchResultsItem from a native result record. The file-describing fields
    /// (names, title, word count, size, dates, type) are copied only when filename is not blank, so
    /// an item without a filename keeps their default values. Scores, hit data, the source index
    /// and the synopsis are copied in every case. Each string pointer is checked for null first,
    /// giving a null managed string instead of a conversion of a null pointer.
    /// </summary>
    public static unsafe SearchResultsItem MakeResultsItem(
      dtsSearchResultsItem* pItem)
    {
      SearchResultsItem searchResultsItem = new SearchResultsItem();
      if (!Module1.strIsBlank(pItem->filename))
      {
        sbyte* filename = pItem->filename;
        searchResultsItem.Filename = filename != (sbyte*) null ? Module1.MakeManagedString(filename) : (string) null;
        sbyte* displayName = pItem->displayName;
        searchResultsItem.DisplayName = displayName != (sbyte*) null ? Module1.MakeManagedString(displayName) : (string) null;
        sbyte* location = pItem->location;
        searchResultsItem.Location = location != (sbyte*) null ? Module1.MakeManagedString(location) : (string) null;
        sbyte* shortName = pItem->shortName;
        searchResultsItem.ShortName = shortName != (sbyte*) null ? Module1.MakeManagedString(shortName) : (string) null;
        sbyte* title = pItem->title;
        searchResultsItem.Title = title != (sbyte*) null ? Module1.MakeManagedString(title) : (string) null;
        searchResultsItem.WordCount = pItem->wordCount;
        searchResultsItem.Size = pItem->fileSize;
        searchResultsItem.IndexedBy = pItem->indexedBy;
        // Dates that the native record leaves unset or invalid come back from MakeNetDate as the
        // first day of year 1 at midnight.
        searchResultsItem.ModifiedDate = Converters.MakeNetDate(&pItem->modifiedDate);
        searchResultsItem.CreatedDate = Converters.MakeNetDate(&pItem->createdDate);
        searchResultsItem.TypeId = (TypeId) pItem->typeId;
      }
      searchResultsItem.HitCount = pItem->hitCount;
      searchResultsItem.WhichIndex = pItem->whichIndex;
      searchResultsItem.Score = pItem->score;
      searchResultsItem.ScorePercent = pItem->scorePercent;
      searchResultsItem.DocId = pItem->docId;
      // Hits holds exactly hitCount offsets read from hitList; a hitCount of 0 gives an empty
      // array.
      searchResultsItem.Hits = Converters.MakeNetArray(pItem->hitList, pItem->hitCount);
      sbyte* indexRetrievedFrom = pItem->indexRetrievedFrom;
      searchResultsItem.IndexRetrievedFrom = indexRetrievedFrom != (sbyte*) null ? Module1.MakeManagedString(indexRetrievedFrom) : (string) null;
      sbyte* synopsis = pItem->synopsis;
      searchResultsItem.Synopsis = synopsis != (sbyte*) null ? Module1.MakeManagedString(synopsis) : (string) null;
      // These three buffers are converted only when non-blank, so HitDetails, HitsByWord and
      // UserFields stay at their defaults for items that have none.
      if (!Module1.strIsBlank(pItem->hitDetails))
        searchResultsItem.HitDetails = Converters.MakeNetArray((int*) pItem->hitDetails);
      if (!Module1.strIsBlank(pItem->hitList2))
        searchResultsItem.HitsByWord = Converters.MakeNetArray((int*) pItem->hitList2);
      if (!Module1.strIsBlank(pItem->userFields))
        searchResultsItem.UserFields = Converters.MakeDictionary(pItem->userFields);
      searchResultsItem.PhraseCount = pItem->phraseCount;
      return searchResultsItem;
    }

    /// <summary>
    /// Returns null for a null pointer instead of passing it to MakeManagedString; any other
    /// pointer is converted as it is.
    /// </summary>
    public static unsafe string MakeNetString(sbyte* s)
    {
      string netString = (string) null;
      if (s == (sbyte*) null)
        return netString;
      return Module1.MakeManagedString(s);
    }

    
    /// <summary>
    /// Parses a native list of NUL-terminated strings in key, value order, closed by an empty
    /// string, into a StringDictionary. For "a\0x\0b\0y\0\0" the result is a=x and b=y. A key
    /// followed directly by an empty string ends the list there, and that key is dropped. When a
    /// key repeats, the first value is kept. StringDictionary compares keys without regard to case,
    /// so "Title" and "title" count as the same key. A null pointer gives an empty dictionary.
    /// </summary>
    public static unsafe StringDictionary MakeDictionary(sbyte* s)
    {
      StringDictionary stringDictionary = new StringDictionary();
      if (s != (sbyte*) null)
      {
        while ((int) *s != 0)
        {
          sbyte* keyStart = s;
          sbyte* keyEnd = s;
          // The scan starts at keyStart+1 because the outer loop has already seen that keyStart is
          // not NUL; it stops on the key's terminator.
          do
          {
            ++keyEnd;
          }
          while ((int) *keyEnd != 0);
          // s moves past the terminator, onto either the first byte of the value or the closing
          // empty string.
          s = keyEnd + 1;
          if ((int) *s != 0)
          {
            sbyte* valueStart = s;
            sbyte* valueEnd = s;
            do
            {
              ++valueEnd;
            }
            while ((int) *valueEnd != 0);
            s = valueEnd + 1;
            string key = Converters.MakeNetString(keyStart);
            // The value is converted only for a new key, so a duplicate pair is skipped after its
            // bytes have been stepped over.
            if (!stringDictionary.ContainsKey(key))
            {
              string value = Converters.MakeNetString(valueStart);
              stringDictionary.Add(key, value);
            }
          }
        }
      }
      return stringDictionary;
    }

    /// <summary>
    /// Reads a native date laid out as a 16-bit year at offset 0, followed by single bytes for
    /// month, day, hour, minute and second at offsets 2 to 6. A year of 0 or 1 is treated as no
    /// date. Any field the DateTime constructor rejects throws and is swallowed; for example year 5
    /// with month 13, or day 31 in a 30-day month, or a byte above 127 that reads as negative. In
    /// every such case the result is the first day of year 1 at midnight, which equals
    /// DateTime.MinValue.
    /// </summary>
    public static unsafe DateTime MakeNetDate(dtsFileDate* dtsDate)
    {
      try
      {
        ushort year = *(ushort*) dtsDate;
        if (1 < (int) year)
          return new DateTime(year, (int) *(sbyte*) ((IntPtr) dtsDate + 2), (int) *(sbyte*) ((IntPtr) dtsDate + 3), (int) *(sbyte*) ((IntPtr) dtsDate + 4), (int) *(sbyte*) ((IntPtr) dtsDate + 5), (int) *(sbyte*) ((IntPtr) dtsDate + 6), 0);
      }
      catch (ArgumentOutOfRangeException)
      {
      }
      catch (ArgumentException)
      {
      }
      return new DateTime(1, 1, 1, 0, 0, 0, 0);
    }
  }
  
  /// <summary>
  /// Base for wrappers that hold both managed references and native memory. Derived classes
  /// override DisposeManagedItems and DisposeUnmanagedItems. The private Call methods make each of
  /// the two run at most once per object, however many times Dispose is called.
  /// </summary>
  public class DisposableObject : IDisposable
  {
    /// <summary>
    /// Each flag is set before its override runs, so an override that throws is not retried on a
    /// later Dispose.
    /// </summary>
    private bool m_bDisposedManaged;
    private bool m_bDisposedUnmanaged;

    public DisposableObject()
    {
      this.m_bDisposedManaged = false;
      this.m_bDisposedUnmanaged = false;
    }

    /// <summary>
    /// Runs the managed phase before the unmanaged one, the same order Dispose(true) uses.
    /// </summary>
    private void DisposeAllItems()
    {
      this.CallDisposeManagedItems();
      this.CallDisposeUnmanagedItems();
    }

    /// <summary>
    /// Runs only the unmanaged phase, as Dispose(false) does, leaving managed references alone.
    /// </summary>
    private void FinalizeItems()
    {
      this.CallDisposeUnmanagedItems();
    }

    /// <summary>
    /// Override to release managed references. It runs at most once, from Dispose(true) and never
    /// from Dispose(false).
    /// </summary>
    protected virtual void DisposeManagedItems()
    {
    }

    /// <summary>
    /// Override to free native memory. It runs at most once, from both Dispose(true) and
    /// Dispose(false).
    /// </summary>
    protected virtual void DisposeUnmanagedItems()
    {
    }

    private void CallDisposeManagedItems()
    {
      if (this.m_bDisposedManaged)
        return;
      this.m_bDisposedManaged = true;
      this.DisposeManagedItems();
    }

    private void CallDisposeUnmanagedItems()
    {
      if (this.m_bDisposedUnmanaged)
        return;
      this.m_bDisposedUnmanaged = true;
      this.DisposeUnmanagedItems();
    }

    /// <summary>
    /// With disposing true both phases run, managed first; with disposing false only the native
    /// phase runs.
    /// </summary>
    [HandleProcessCorruptedStateExceptions]
    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
      if (disposing)
      {
        this.CallDisposeManagedItems();
        this.CallDisposeUnmanagedItems();
      }
      else
      {
        this.CallDisposeUnmanagedItems();
      }
    }

    /// <summary>
    /// Runs the full disposal and then tells the runtime not to finalize this object.
    /// </summary>
    public void Dispose()
    {
      this.Dispose(true);
      GC.SuppressFinalize((object) this);
    }
  }
}
namespace std
{
  [UnsafeValueType]
  [NativeCppClass]
  [StructLayout(LayoutKind.Sequential, Size = 24)]
  internal struct NativeBuffer24
  {
    /// <summary>
    /// Does nothing for a null target; otherwise it hands target and source to
    /// Module1.AssignNativeBuffer.
    /// </summary>
    [SpecialName]
    public static unsafe void CopyAssign(NativeBuffer24* target, NativeBuffer24* source)
    {
      if (target == (NativeBuffer24*) null)
        return;
      Module1.AssignNativeBuffer(target, source);
    }
  }
}
namespace evveVan.Engine
{
  /// <summary>
  /// Reports the engine's major, minor and build numbers as captured once at construction; they do
  /// not change afterwards. Construction and disposal are paired with ApiObjectCounter.
  /// </summary>
  public class Server : IDisposable
  {
    
    private int m_majorVersion;
    private int m_minorVersion;
    private int m_build;

    /// <summary>
    /// Reads the engine's version once, as dtssVersionEx reports it.
    /// </summary>
    public unsafe Server()
    {
      ApiObjectCounter.OnCreate(ApiObjectCounter.ApiObjectType.otServer);
      // The struct is zeroed with default before dtssVersionEx fills it.
      dtsVersionInfo info = default(dtsVersionInfo);
      Module1.dtssVersionEx(&info);
      this.m_majorVersion = info.majorVersion;
      this.m_minorVersion = info.minorVersion;
      this.m_build = info.build;
    }

    private void ReleaseServer()
    {
      ApiObjectCounter.OnDelete(ApiObjectCounter.ApiObjectType.otServer);
    }

    public int MajorVersion
    {
      get
      {
        return this.m_majorVersion;
      }
    }

    public int MinorVersion
    {
      get
      {
        return this.m_minorVersion;
      }
    }

    public int Build
    {
      get
      {
        return this.m_build;
      }
    }

    /// <summary>
    /// Each call with disposing true reports one deletion to ApiObjectCounter; with disposing false
    /// it does nothing.
    /// </summary>
    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
      if (disposing)
      {
        this.ReleaseServer();
      }
    }

    public void Dispose()
    {
      this.Dispose(true);
      GC.SuppressFinalize((object) this);
    }
  }
  
  /// <summary>
  /// Managed copy of a native error list, held as four parallel tables indexed by error number and
  /// filled by Load. Count bounds the accessors, which return null or 0 for an index at or past
  /// Count.
  /// </summary>
  public class JobErrorInfo : DisposableObject
  {
    private int m_count;
    protected StringCollection MessageTable;
    protected StringCollection Arg1Table;
    protected StringCollection Arg2Table;
    /// <summary>
    /// Parallel to the three string tables: entry i of each table describes the same error.
    /// </summary>
    protected int[] MessageCodeTable;

    public JobErrorInfo()
    {
    }

    /// <summary>
    /// Takes the messages of a native error record (count +36; codes +8, texts +12, first
    /// arguments +16, second arguments +20), replacing what the tables held. Null gives none.
    /// </summary>
    internal unsafe void Load(dtsErrorInfo* info)
    {
      // A null record is read as zero errors, which leaves empty tables.
      int count = info != (dtsErrorInfo*) null ? *(int*) ((IntPtr) info + 36) : 0;
      this.MessageTable = new StringCollection();
      this.Arg1Table = new StringCollection();
      this.Arg2Table = new StringCollection();
      this.MessageCodeTable = new int[count];
      for (int i = 0; i < count; ++i)
      {
        this.MessageCodeTable[i] = (*(int**) ((IntPtr) info + 8))[i];
        this.MessageTable.Add(Converters.MakeNetString((*(sbyte***) ((IntPtr) info + 12))[i]));
        this.Arg1Table.Add(Converters.MakeNetString((*(sbyte***) ((IntPtr) info + 16))[i]));
        this.Arg2Table.Add(Converters.MakeNetString((*(sbyte***) ((IntPtr) info + 20))[i]));
      }
      // Count is stored only after all four tables have been filled.
      this.m_count = count;
    }

    public int Count
    {
      get
      {
        return this.m_count;
      }
      set
      {
        // Setting Count changes only the bound the accessors check; the tables are not resized.
        this.m_count = value;
      }
    }

    /// <summary>
    /// Returns entry iWhichError of the message table, or null when iWhichError is not below Count.
    /// GC.KeepAlive keeps this object reachable until the read finishes.
    /// </summary>
    public string Message(int iWhichError)
    {
      if (iWhichError < this.m_count)
      {
        string message = this.MessageTable[iWhichError];
        GC.KeepAlive((object) this);
        return message;
      }
      GC.KeepAlive((object) this);
      return (string) null;
    }

    /// <summary>
    /// Returns the numeric code of error iWhichError, or 0 when the index is not below Count.
    /// </summary>
    public int Code(int iWhichError)
    {
      if (iWhichError < this.m_count)
        return this.MessageCodeTable[iWhichError];
      return 0;
    }

    /// <summary>
    /// Same bound check and KeepAlive as Message, reading from the first-argument table.
    /// </summary>
    public string Arg1(int iWhichError)
    {
      if (iWhichError < this.m_count)
      {
        string arg1 = this.Arg1Table[iWhichError];
        GC.KeepAlive((object) this);
        return arg1;
      }
      GC.KeepAlive((object) this);
      return (string) null;
    }

    /// <summary>
    /// Same bound check and KeepAlive as Message, reading from the second-argument table.
    /// </summary>
    public string Arg2(int iWhichError)
    {
      if (iWhichError < this.m_count)
      {
        string arg2 = this.Arg2Table[iWhichError];
        GC.KeepAlive((object) this);
        return arg2;
      }
      GC.KeepAlive((object) this);
      return (string) null;
    }

    /// <summary>
    /// Scans the first Count codes in order and returns true on the first match. With Count 0 it
    /// returns false without touching MessageCodeTable. For codes {3, 7} and aCode 7, the second
    /// step matches.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    public bool HasErrorCode(ErrorCodes aCode)
    {
      
      int index = 0;
      int errorCount = this.m_count;
      if (0 < errorCount)
      {
        int[] numArray = this.MessageCodeTable;
        do
        {
          if (numArray[index] == (int) aCode)
            return true;
          ++index;
        }
        while (index < errorCount);
      }
      return false;
    }
  }
  
  public partial class SearchResults : DisposableObject
  {
    /// <summary>
    /// Native results block owned by this object. Empty and setImplementation replace it, and both
    /// release the previous block through deleteResults.
    /// </summary>
    protected unsafe DSearchResults* m_results;
    /// <summary>
    /// Cached managed copy of the current document. GetNthDoc rebuilds it on success, and
    /// CurrentItem builds it lazily.
    /// </summary>
    protected SearchResultsItem m_currentItem;

    /// <summary>
    /// Starts with a freshly allocated, empty native results block from Empty.
    /// </summary>
    public SearchResults()
    {
      ApiObjectCounter.OnCreate(ApiObjectCounter.ApiObjectType.otSearchResults);
      this.Empty();
    }

    /// <summary>
    /// Adds the document docId of the index at indexPath, with its hit offsets, to the list.
    /// Returns false when the engine added nothing.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    public unsafe bool AddItem(string indexPath, int docId, int[] hits)
    {
      // The path goes to the engine as UTF-8 bytes, and the appended \0 ends the string in native
      // memory. A null path becomes an empty string.
      byte[] path = System.Text.Encoding.UTF8.GetBytes((indexPath ?? string.Empty) + "\0");
      // A null hits array is sent as zero hits. Because fixed on an empty array yields a null
      // pointer, hitPtr is null whenever the length passed is 0.
      int[] hitList = hits ?? new int[0];
      int added;
      // Both arrays are pinned only for the duration of this call; after it, the garbage collector
      // may move them.
      fixed (byte* pathPtr = path)
      fixed (int* hitPtr = hitList)
        added = Module1.AddSearchResultsItem((dtsSearchResults*) this.m_results, (sbyte*) pathPtr, docId, hitList.Length, hitPtr);
      GC.KeepAlive((object) this);
      return added > 0;
    }

    /// <summary>
    /// Reports the release to ApiObjectCounter.
    /// </summary>
    private void ReleaseResults()
    {
      ApiObjectCounter.OnDelete(ApiObjectCounter.ApiObjectType.otSearchResults);
      GC.KeepAlive((object) this);
    }

    
    /// <summary>
    /// Passes dtsSR_MakePdfHighlightFile the value stored four bytes into the native results block
    /// and the block's currentDoc, with both remaining arguments null.
    /// </summary>
    public unsafe void MakePdfHighlightFile()
    {
      DSearchResults* dsearchResultsPtr = this.m_results;
      Module1.dtsSR_MakePdfHighlightFile((void*) *(int*) ((IntPtr) dsearchResultsPtr + 4), dsearchResultsPtr->currentDoc, (sbyte*) null, (sbyte*) null);
      GC.KeepAlive((object) this);
    }

    /// <summary>
    /// The new job receives this object through SetResults.
    /// </summary>
    public SearchReportJob NewSearchReportJob()
    {
      SearchReportJob searchReportJob = new SearchReportJob();
      searchReportJob.SetResults(this);
      return searchReportJob;
    }

    /// <summary>
    /// Selects document iDoc in the native block. A negative status means failure and leaves
    /// CurrentItem as it was. On success CurrentItem is rebuilt from the native response record, so
    /// SearchResultsItem objects obtained earlier keep their old values.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    public unsafe bool GetNthDoc(int iDoc)
    {
      if (Module1.SelectNthDoc(this.m_results, iDoc) < 0)
      {
        GC.KeepAlive((object) this);
        return false;
      }
      this.updateCurrentItem();
      return true;
    }

    /// <summary>
    /// Each read asks the engine to load the current document's details into docDetails and then
    /// copies that text, so the value follows the last selection.
    /// </summary>
    public unsafe string DocDetails
    {
      get
      {
        DSearchResults* dsearchResultsPtr = this.m_results;
        Module1.LoadDocDetails(dsearchResultsPtr);
        string netString = Module1.MakeManagedString(&dsearchResultsPtr->docDetails);
        GC.KeepAlive((object) this);
        return netString;
      }
    }

    /// <summary>
    /// RefreshSearchResultCounts runs before the total is read, so each read reflects the native
    /// block at the time of the call.
    /// </summary>
    public unsafe int TotalHitCount
    {
      get
      {
        dtsSearchResults* dtsSearchResultsPtr = (dtsSearchResults*) this.m_results;
        Module1.RefreshSearchResultCounts(dtsSearchResultsPtr, 0);
        int totalHitCount = dtsSearchResultsPtr->totalHitCount;
        GC.KeepAlive((object) this);
        return totalHitCount;
      }
    }

    public unsafe string Request
    {
      get
      {
        string netString = Module1.MakeManagedString(&this.m_results->docRequest);
        GC.KeepAlive((object) this);
        return netString;
      }
    }

    /// <summary>
    /// Copies docHitCount offsets from sortedHitList. With no current document (currentDoc of -1 or
    /// lower), a null source pointer is passed instead.
    /// </summary>
    public unsafe int[] DocHits
    {
      get
      {
        DSearchResults* results;
        DSearchResults* sameResults = results = this.m_results;
        int[] netArray = Converters.MakeNetArray(results->currentDoc <= -1 ? (int*) null : results->sortedHitList, sameResults->docHitCount);
        GC.KeepAlive((object) this);
        return netArray;
      }
    }

    /// <summary>
    /// Read straight from the native block without a refresh, unlike Count and TotalHitCount.
    /// </summary>
    public unsafe int DocHitCount
    {
      get
      {
        return this.m_results->docHitCount;
      }
    }

    public unsafe string DocName
    {
      get
      {
        string netString = Module1.MakeManagedString(&this.m_results->docNameW);
        GC.KeepAlive((object) this);
        return netString;
      }
    }

    /// <summary>
    /// Refreshes the native counts the same way TotalHitCount does before reading the document
    /// count.
    /// </summary>
    public unsafe int Count
    {
      get
      {
        dtsSearchResults* dtsSearchResultsPtr = (dtsSearchResults*) this.m_results;
        Module1.RefreshSearchResultCounts(dtsSearchResultsPtr, 0);
        int count = dtsSearchResultsPtr->count;
        GC.KeepAlive((object) this);
        return count;
      }
    }

    /// <summary>
    /// Refreshes the native counts before reading the flags, then casts the raw int to SearchFlags.
    /// </summary>
    public unsafe SearchFlags SearchFlags
    {
      get
      {
        dtsSearchResults* dtsSearchResultsPtr = (dtsSearchResults*) this.m_results;
        Module1.RefreshSearchResultCounts(dtsSearchResultsPtr, 0);
        int searchFlags = dtsSearchResultsPtr->searchFlags;
        GC.KeepAlive((object) this);
        return (SearchFlags) searchFlags;
      }
    }

    /// <summary>
    /// Built on first read when nothing is cached; later reads return the same object until
    /// GetNthDoc replaces it.
    /// </summary>
    public SearchResultsItem CurrentItem
    {
      get
      {
        if (this.m_currentItem == null)
          this.updateCurrentItem();
        return this.m_currentItem;
      }
    }

    /// <summary>
    /// Returns the native block without passing ownership; this object still owns it.
    /// </summary>
    public unsafe DSearchResults* getImplementation()
    {
      return this.m_results;
    }

    /// <summary>
    /// Releases the current block through deleteResults and then adopts res, which this object now
    /// owns. m_currentItem is left as it is.
    /// </summary>
    public unsafe void setImplementation(DSearchResults* res)
    {
      this.deleteResults();
      this.m_results = res;
    }
    
    /// <summary>
    /// Builds the new native block before the old one is released. If allocation or construction
    /// throws, m_results still holds the previous block. If Module1.@new returns null, m_results
    /// becomes null.
    /// </summary>
    public unsafe void Empty()
    {
      DSearchResults* allocated = (DSearchResults*) Module1.@new(628U);
      DSearchResults* dsearchResultsPtr;
      try
      {
        if (allocated != (DSearchResults*) null)
        {
          dsearchResultsPtr = Module1.ConstructSearchResults(allocated, 256, 0);
        }
        else
        {
          // The assignment sits in a finally block, which a thread abort does not interrupt, so
          // the pointer cannot be left unassigned on this branch.
          try { }
          finally
          {
            dsearchResultsPtr = (DSearchResults*) 0;
          }
        }
      }
      catch
      {
        // If ConstructSearchResults throws, the raw block is freed with the same size it was
        // requested with, and the exception is rethrown.
        Module1.delete((void*) allocated, 628U);
        throw;
      }
      // The old block is released only now, with the replacement in hand.
      this.deleteResults();
      this.m_results = dsearchResultsPtr;
      GC.KeepAlive((object) this);
    }

    private unsafe void updateCurrentItem()
    {
      // Converts the response record embedded in the native block, which holds the last selected
      // document.
      this.m_currentItem = Converters.MakeResultsItem(&this.m_results->response);
      GC.KeepAlive((object) this);
    }

    /// <summary>
    /// ReleaseResults runs inside try so that base.Dispose(true), and with it both cleanup phases,
    /// still runs in finally if it throws.
    /// </summary>
    [HandleProcessCorruptedStateExceptions]
    protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
      if (disposing)
      {
        try
        {
          this.ReleaseResults();
        }
        finally
        {
          base.Dispose(true);
        }
      }
      else
        base.Dispose(false);
    }
  }
  
  public abstract partial class NetJobBase : DisposableObject
  {
    private JobErrorInfo m_errors;
    private unsafe sbyte* name;
    private unsafe DJobBase* pJob;
    private unsafe DOptions* pOptions;
    /// <summary>
    /// Guarded by Monitor on this object through SetExecuting.
    /// </summary>
    private bool bExecuting;
    private bool bDone;
    /// <summary>
    /// Native error list that reportError appends to. The constructor allocates it and
    /// DisposeUnmanagedItems frees it.
    /// </summary>
    private unsafe dtsErrorInfo* pErrorInfo;
    private IAsyncResult asrExecutingResult;
    private NetJobBase.ExecuteDelegate executingDelegate;

    [return: MarshalAs(UnmanagedType.U1)]
    public abstract bool Execute();

    /// <summary>
    /// Keeps aName as the pointer given; the bytes are not copied here. If anything throws,
    /// base.Dispose(true) runs both cleanup phases on what was built so far and the exception is
    /// rethrown. DisposeUnmanagedItems skips pointers that are still null.
    /// </summary>
    public unsafe NetJobBase(sbyte* aName)
    {
      this.bExecuting = false;
      try
      {
        this.name = aName;
        JobErrorInfo jobErrorInfo = new JobErrorInfo();
        this.m_errors = jobErrorInfo;
        this.pJob = (DJobBase*) 0;
        this.pOptions = (DOptions*) 0;
        // The error list is created with the arguments 100 and 8192. If construction throws, the
        // raw block is freed with the size it was requested with.
        dtsErrorInfo* allocated = (dtsErrorInfo*) Module1.@new(84U);
        dtsErrorInfo* dtsErrorInfoPtr;
        try
        {
          if (allocated != (dtsErrorInfo*) null)
          {
            dtsErrorInfoPtr = Module1.ConstructErrorInfo(allocated, 100, 8192);
          }
          else
          {
            try { }
            finally
            {
              dtsErrorInfoPtr = (dtsErrorInfo*) 0;
            }
          }
        }
        catch
        {
          Module1.delete((void*) allocated, 84U);
          throw;
        }
        this.pErrorInfo = dtsErrorInfoPtr;
        GC.KeepAlive((object) this);
      }
      catch
      {
        base.Dispose(true);
        throw;
      }
    }

    private void ReleaseJob()
    {
    }

    public JobErrorInfo Errors
    {
      get
      {
        return this.m_errors;
      }
      set
      {
        this.m_errors = value;
      }
    }

    /// <summary>
    /// Returns false only when asked to start (v true) while a run is already marked executing; the
    /// flag is then left unchanged. Clearing with v false always succeeds. For two callers passing
    /// true, the first gets true and the second gets false until someone passes false.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    private bool SetExecuting([MarshalAs(UnmanagedType.U1)] bool v)
    {
      bool flag = true;
      Monitor.Enter((object) this);
      if (v && this.bExecuting)
        flag = false;
      else
        this.bExecuting = v;
      Monitor.Exit((object) this);
      return flag;
    }

    /// <summary>
    /// Appends s to the native list as an error with code -1 and no arguments. It does nothing when
    /// the list was never allocated.
    /// </summary>
    protected unsafe void reportError(sbyte* s)
    {
      dtsErrorInfo* pErrorInfo = this.pErrorInfo;
      if (pErrorInfo != (dtsErrorInfo*) null)
        Module1.AddErrorMessage(pErrorInfo, -1, s, (sbyte*) 0, (sbyte*) 0);
      GC.KeepAlive((object) this);
    }

    /// <summary>
    /// Frees the job first, then the options, then the error list. Each pointer is set to null
    /// after its release, so a second run finds nothing to free.
    /// </summary>
    protected override unsafe void DisposeUnmanagedItems()
    {
      this.freeJob();
      DOptions* pOptions = this.pOptions;
      if (pOptions != (DOptions*) null)
      {
        DOptions* dtsOptionsPtr = (DOptions*) pOptions;
        Module1.DestroyOptions(dtsOptionsPtr, 0U);
        Module1.delete((void*) dtsOptionsPtr, 7436U);
        this.pOptions = (DOptions*) 0;
      }
      dtsErrorInfo* pErrorInfo = this.pErrorInfo;
      if (!(pErrorInfo != (dtsErrorInfo*) null))
        return;
      dtsErrorInfo* dtsErrorInfoPtr = pErrorInfo;
      Module1.FreeErrorInfo(dtsErrorInfoPtr);
      Module1.delete((void*) dtsErrorInfoPtr, 84U);
      this.pErrorInfo = (dtsErrorInfo*) 0;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    protected bool IsThreadDoneImp()
    {
      // Polls with a wait of 0, so it returns at once instead of blocking.
      return this.IsThreadDoneWaitImp(0);
    }

    
    /// <summary>
    /// The empty try with base.Dispose(true) in finally keeps a thread abort from cutting disposal
    /// short; this level adds no managed release of its own.
    /// </summary>
    [HandleProcessCorruptedStateExceptions]
    protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
      if (disposing)
      {
        try { }
        finally
        {
          base.Dispose(true);
        }
      }
      else
        base.Dispose(false);
    }

    /// <summary>
    /// Matches the signature of Execute, so Execute can be bound to it; executingDelegate and
    /// asrExecutingResult hold such a delegate and an IAsyncResult.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    public delegate bool ExecuteDelegate();
  }
  
  public partial class IndexCache : DisposableObject
  {
    protected int m_maxCount;
    protected int m_autoReopenTime;
    protected int m_autoCloseTime;
    /// <summary>
    /// m_inUseCount, m_hitCount and m_openIndexCount hold the last values read by updateStatus;
    /// their properties call it before each read.
    /// </summary>
    protected int m_inUseCount;
    protected int m_hitCount;
    protected int m_openIndexCount;
    protected unsafe dtsIndexCache* pCache;

    /// <summary>
    /// A cache that keeps at most maxCount indexes open.
    /// </summary>
    public unsafe IndexCache(int maxCount)
    {
      ApiObjectCounter.OnCreate(ApiObjectCounter.ApiObjectType.otIndexCache);
      this.m_maxCount = maxCount;
      // If allocation returns null, pCache stays null and DisposeUnmanagedItems later has nothing
      // to destroy.
      dtsIndexCache* allocated = (dtsIndexCache*) Module1.@new(8U);
      this.pCache = allocated != (dtsIndexCache*) null ? Module1.InitIndexCache(allocated, maxCount, 0) : (dtsIndexCache*) 0;
      // Pushes the initial reopen and close times, both 0 until set, to the native cache.
      this.updateOptions();
    }

    /// <summary>
    /// Calls DisposeUnmanagedItems directly, bypassing the base class's once-only flag. The null
    /// check there means the later call from base.Dispose finds nothing left.
    /// </summary>
    private void ReleaseCache()
    {
      this.DisposeUnmanagedItems();
    }

    public int MaxCount
    {
      get
      {
        return this.m_maxCount;
      }
    }

    public int AutoReopenTime
    {
      get
      {
        return this.m_autoReopenTime;
      }
      // Each change is sent to the native cache at once through updateOptions.
      set
      {
        this.m_autoReopenTime = value;
        this.updateOptions();
      }
    }

    public int AutoCloseTime
    {
      get
      {
        return this.m_autoCloseTime;
      }
      set
      {
        this.m_autoCloseTime = value;
        this.updateOptions();
      }
    }

    public int OpenIndexCount
    {
      get
      {
        this.updateStatus();
        return this.m_openIndexCount;
      }
    }

    public int InUseCount
    {
      get
      {
        this.updateStatus();
        return this.m_inUseCount;
      }
    }

    public int HitCount
    {
      get
      {
        this.updateStatus();
        return this.m_hitCount;
      }
    }

    /// <summary>
    /// Copies of this pointer held elsewhere, such as the one FileConverter.SetIndexCache keeps,
    /// are not cleared when DisposeUnmanagedItems destroys the cache.
    /// </summary>
    public unsafe dtsIndexCache* getImplementation()
    {
      return this.pCache;
    }

    /// <summary>
    /// The pointer is set to null after destruction, so repeated calls do nothing.
    /// </summary>
    protected override unsafe void DisposeUnmanagedItems()
    {
      dtsIndexCache* pCache = this.pCache;
      if (!(pCache != (dtsIndexCache*) null))
        return;
      Module1.DestroyIndexCache(pCache, 1U);
      this.pCache = (dtsIndexCache*) 0;
    }

    /// <summary>
    /// ReleaseCache runs inside try so that base.Dispose(true) still runs in finally if it throws.
    /// </summary>
    [HandleProcessCorruptedStateExceptions]
    protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
      if (disposing)
      {
        try
        {
          this.ReleaseCache();
        }
        finally
        {
          base.Dispose(true);
        }
      }
      else
        base.Dispose(false);
    }
  }
  
  /// <summary>
  /// Plain settings holder with no native state. Flags starts at 0 and every string starts null.
  /// </summary>
  public class ExtractionOptions
  {
    private ExtractionOptionsFlags m_flags;
    private string m_outputLocation;
    private string m_outputReference;
    private string m_outputFileListName;
    private string m_filenamePrefix;
    private string m_unnamedAttachmentLinkText;
    private string m_allowedExtensions;
    private string m_defaultExtension;

    public ExtractionOptions()
    {
      this.m_flags = (ExtractionOptionsFlags) 0;
    }

    public ExtractionOptionsFlags Flags
    {
      get
      {
        return this.m_flags;
      }
      set
      {
        this.m_flags = value;
      }
    }

    public string OutputLocation
    {
      get
      {
        return this.m_outputLocation;
      }
      set
      {
        this.m_outputLocation = value;
      }
    }

    public string OutputReference
    {
      get
      {
        return this.m_outputReference;
      }
      set
      {
        this.m_outputReference = value;
      }
    }

    public string OutputFileListName
    {
      get
      {
        return this.m_outputFileListName;
      }
      set
      {
        this.m_outputFileListName = value;
      }
    }

    public string FilenamePrefix
    {
      get
      {
        return this.m_filenamePrefix;
      }
      set
      {
        this.m_filenamePrefix = value;
      }
    }

    public string UnnamedAttachmentLinkText
    {
      get
      {
        return this.m_unnamedAttachmentLinkText;
      }
      set
      {
        this.m_unnamedAttachmentLinkText = value;
      }
    }

    public string AllowedExtensions
    {
      get
      {
        return this.m_allowedExtensions;
      }
      set
      {
        this.m_allowedExtensions = value;
      }
    }

    public string DefaultExtension
    {
      get
      {
        return this.m_defaultExtension;
      }
      set
      {
        this.m_defaultExtension = value;
      }
    }
  }
  
  public partial class FileConverter : DisposableObject
  {
    private bool m_outputToString;
    private ConvertFlags m_flags;
    private int m_inputDocId;
    private int m_inputTypeId;
    private OutputFormats m_outputFormat;
    private int m_outputStringMaxSize;
    private int m_timeoutSeconds;
    private string m_alphabetLocation;
    private string m_afterHit;
    private string m_baseHRef;
    private string m_beforeHit;
    private string m_docTypeTag;
    private string m_footer;
    private string m_header;
    private string m_htmlHead;
    private string m_indexRetrievedFrom;
    private string m_inputFields;
    private string m_inputFile;
    private string m_inputText;
    private byte[] m_inputBytes;
    private Stream m_inputStream;
    private int[] m_hits;
    private string[] m_hitsByWord;
    private string m_outputFile;
    private string m_outputString;
    private JobErrorInfo m_errors;
    private TypeId m_detectedTypeId;
    private ExtractionOptions m_extractionOptions;
    private IndexCache m_pObjIndexCache;
    /// <summary>
    /// Native pointer of m_pObjIndexCache. SetIndexCache sets both fields, and ReleaseConverter
    /// clears both.
    /// </summary>
    private unsafe dtsIndexCache* m_pIndexCache;
    /// <summary>
    /// Native conversion job. makeJob creates it on first need, and freeJob frees it from
    /// DisposeUnmanagedItems.
    /// </summary>
    private unsafe DFileConvertJob* m_convertJob;

    
    /// <summary>
    /// Drops references only. The IndexCache given through SetIndexCache is not disposed here, and
    /// the native job is left to DisposeUnmanagedItems.
    /// </summary>
    private unsafe void ReleaseConverter()
    {
      this.m_errors = (JobErrorInfo) null;
      this.m_hits = (int[]) null;
      this.m_pIndexCache = (dtsIndexCache*) 0;
      this.m_pObjIndexCache = (IndexCache) null;
      ApiObjectCounter.OnDelete(ApiObjectCounter.ApiObjectType.otFileConverter);
      GC.KeepAlive((object) this);
    }

    /// <summary>
    /// Points the conversion job at result whichItem of results, creating the job if needed. It
    /// copies the job's input file, alphabet location, source index, doc id and type id into this
    /// object's properties, overwriting earlier values. A null results object, or one without a
    /// native block, changes nothing.
    /// </summary>
    public unsafe void SetInputItem(SearchResults results, int whichItem)
    {
      if (results == null)
        return;
      DSearchResults* implementation = results.getImplementation();
      if (implementation == (DSearchResults*) null)
      {
        GC.KeepAlive((object) this);
      }
      else
      {
        this.makeJob();
        Module1.SetConvertJobInput(this.m_convertJob, implementation, whichItem);
        // The three strings are read from fixed byte offsets inside the native job, so these
        // offsets must match the job's layout.
        DStringProperty* inputFileProperty = (DStringProperty*) ((IntPtr) this.m_convertJob + 564);
        this.m_inputFile = Module1.MakeManagedString((DString*) inputFileProperty);
        DStringProperty* alphabetLocationProperty = (DStringProperty*) ((IntPtr) this.m_convertJob + 596);
        this.m_alphabetLocation = Module1.MakeManagedString((DString*) alphabetLocationProperty);
        DStringProperty* indexRetrievedFromProperty = (DStringProperty*) ((IntPtr) this.m_convertJob + 628);
        this.m_indexRetrievedFrom = Module1.MakeManagedString((DString*) indexRetrievedFromProperty);
        DFileConvertJob* convertJob = this.m_convertJob;
        // docId and typeId come from the item that SetConvertJobInput attached to the job.
        this.m_inputDocId = convertJob->item->docId;
        this.m_inputTypeId = convertJob->item->typeId;
        // When selection succeeds, this also moves the current document of results to whichItem.
        // What its CurrentItem and DocHits report changes for the caller as well. When it fails,
        // there are no hits to mark.
        this.m_hits = results.GetNthDoc(whichItem) ? results.DocHits : null;
        GC.KeepAlive((object) this);
      }
    }

    public bool OutputToString
    {
      [return: MarshalAs(UnmanagedType.U1)] get
      {
        return this.m_outputToString;
      }
      [param: MarshalAs(UnmanagedType.U1)] set
      {
        this.m_outputToString = value;
      }
    }

    public ConvertFlags Flags
    {
      get
      {
        return this.m_flags;
      }
      set
      {
        this.m_flags = value;
      }
    }

    public int InputDocId
    {
      get
      {
        return this.m_inputDocId;
      }
      set
      {
        this.m_inputDocId = value;
      }
    }

    public int InputTypeId
    {
      get
      {
        return this.m_inputTypeId;
      }
      set
      {
        this.m_inputTypeId = value;
      }
    }

    public OutputFormats OutputFormat
    {
      get
      {
        return this.m_outputFormat;
      }
      set
      {
        this.m_outputFormat = value;
      }
    }

    public int OutputStringMaxSize
    {
      get
      {
        return this.m_outputStringMaxSize;
      }
      set
      {
        this.m_outputStringMaxSize = value;
      }
    }

    public int TimeoutSeconds
    {
      get
      {
        return this.m_timeoutSeconds;
      }
      set
      {
        this.m_timeoutSeconds = value;
      }
    }

    public string AlphabetLocation
    {
      get
      {
        return this.m_alphabetLocation;
      }
      set
      {
        this.m_alphabetLocation = value;
      }
    }

    public string AfterHit
    {
      get
      {
        return this.m_afterHit;
      }
      set
      {
        this.m_afterHit = value;
      }
    }

    public string BaseHRef
    {
      get
      {
        return this.m_baseHRef;
      }
      set
      {
        this.m_baseHRef = value;
      }
    }

    public string BeforeHit
    {
      get
      {
        return this.m_beforeHit;
      }
      set
      {
        this.m_beforeHit = value;
      }
    }

    public string DocTypeTag
    {
      get
      {
        return this.m_docTypeTag;
      }
      set
      {
        this.m_docTypeTag = value;
      }
    }

    public string Footer
    {
      get
      {
        return this.m_footer;
      }
      set
      {
        this.m_footer = value;
      }
    }

    public string Header
    {
      get
      {
        return this.m_header;
      }
      set
      {
        this.m_header = value;
      }
    }

    public string HtmlHead
    {
      get
      {
        return this.m_htmlHead;
      }
      set
      {
        this.m_htmlHead = value;
      }
    }

    public string IndexRetrievedFrom
    {
      get
      {
        return this.m_indexRetrievedFrom;
      }
      set
      {
        this.m_indexRetrievedFrom = value;
      }
    }

    /// <summary>
    /// A null cache clears both the managed reference and the native pointer.
    /// </summary>
    public unsafe void SetIndexCache(IndexCache aCache)
    {
      this.m_pObjIndexCache = aCache;
      if (aCache != null)
        this.m_pIndexCache = aCache.getImplementation();
      else
        this.m_pIndexCache = (dtsIndexCache*) 0;
    }

    public string InputFields
    {
      get
      {
        return this.m_inputFields;
      }
      set
      {
        this.m_inputFields = value;
      }
    }

    public string InputFile
    {
      get
      {
        return this.m_inputFile;
      }
      set
      {
        this.m_inputFile = value;
      }
    }

    public string InputText
    {
      get
      {
        return this.m_inputText;
      }
      set
      {
        this.m_inputText = value;
      }
    }

    public byte[] InputBytes
    {
      get
      {
        return this.m_inputBytes;
      }
      set
      {
        this.m_inputBytes = value;
      }
    }

    public System.IO.Stream InputStream
    {
      get
      {
        return this.m_inputStream;
      }
      set
      {
        this.m_inputStream = value;
      }
    }

    /// <summary>
    /// SetInputItem sets this to the selected document's hit offsets, or to null when selection
    /// fails; callers may also set it directly.
    /// </summary>
    public int[] Hits
    {
      get
      {
        return this.m_hits;
      }
      set
      {
        this.m_hits = value;
      }
    }

    public string[] HitsByWord
    {
      get
      {
        return this.m_hitsByWord;
      }
      set
      {
        this.m_hitsByWord = value;
      }
    }

    public string OutputFile
    {
      get
      {
        return this.m_outputFile;
      }
      set
      {
        this.m_outputFile = value;
      }
    }

    public string OutputString
    {
      get
      {
        return this.m_outputString;
      }
      set
      {
        this.m_outputString = value;
      }
    }

    public JobErrorInfo Errors
    {
      get
      {
        return this.m_errors;
      }
      set
      {
        this.m_errors = value;
      }
    }

    public TypeId DetectedTypeId
    {
      get
      {
        return this.m_detectedTypeId;
      }
      set
      {
        this.m_detectedTypeId = value;
      }
    }

    public ExtractionOptions ExtractionOptions
    {
      get
      {
        return this.m_extractionOptions;
      }
      set
      {
        this.m_extractionOptions = value;
      }
    }

    /// <summary>
    /// Creates the native job once; later calls reuse it. If construction throws, the raw block is
    /// freed, m_convertJob stays null so a later call tries again, and the exception is rethrown.
    /// If the allocation returns null, m_convertJob also stays null.
    /// </summary>
    private unsafe void makeJob()
    {
      if (this.m_convertJob == (DFileConvertJob*) null)
      {
        CInternalApiConvertJob* allocated = (CInternalApiConvertJob*) Module1.@new(3404U);
        CInternalApiConvertJob* convertJobPtr;
        try
        {
          if (allocated != (CInternalApiConvertJob*) null)
          {
            convertJobPtr = Module1.ConstructConvertJob(allocated);
          }
          else
          {
            try { }
            finally
            {
              convertJobPtr = (CInternalApiConvertJob*) 0;
            }
          }
        }
        catch
        {
          Module1.delete((void*) allocated, 3404U);
          throw;
        }
        this.m_convertJob = (DFileConvertJob*) convertJobPtr;
      }
      GC.KeepAlive((object) this);
    }

    /// <summary>
    /// Only the native job is freed here; ReleaseConverter drops the managed references.
    /// </summary>
    protected override void DisposeUnmanagedItems()
    {
      this.freeJob();
    }

    /// <summary>
    /// ReleaseConverter runs inside try so that base.Dispose(true) still runs in finally if it
    /// throws.
    /// </summary>
    [HandleProcessCorruptedStateExceptions]
    protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
      if (disposing)
      {
        try
        {
          this.ReleaseConverter();
        }
        finally
        {
          base.Dispose(true);
        }
      }
      else
        base.Dispose(false);
    }
  }
  
  /// <summary>
  /// Abstract document source. Derived classes implement Rewind and GetNextDoc and describe each
  /// document through the Doc properties.
  /// </summary>
  public abstract class DataSource
  {
    private string m_docName;
    private bool m_docIsFile;
    private string m_docDisplayName;
    /// <summary>
    /// Typed as ValueType so that it can be null or hold a boxed value such as a DateTime.
    /// </summary>
    private ValueType m_docModifiedDate;
    private ValueType m_docCreatedDate;
    private string m_docText;
    private string m_docFields;
    private int m_docId;
    private int m_docWordCount;
    private int m_docTypeId;
    private bool m_wasDocError;
    private string m_docError;
    private Stream m_docStream;
    /// <summary>
    /// HaveDocBytes is a separate flag from DocBytes; setting one does not change the other.
    /// </summary>
    private bool m_haveDocBytes;
    private byte[] m_docBytes;

    [return: MarshalAs(UnmanagedType.U1)]
    public abstract bool Rewind();

    [return: MarshalAs(UnmanagedType.U1)]
    public abstract bool GetNextDoc();

    public string DocName
    {
      get
      {
        return this.m_docName;
      }
      set
      {
        this.m_docName = value;
      }
    }

    public bool DocIsFile
    {
      [return: MarshalAs(UnmanagedType.U1)] 
      get
      {
        return this.m_docIsFile;
      }
      [param: MarshalAs(UnmanagedType.U1)]
      set
      {
        this.m_docIsFile = value;
      }
    }

    public string DocDisplayName
    {
      get
      {
        return this.m_docDisplayName;
      }
      set
      {
        this.m_docDisplayName = value;
      }
    }

    public ValueType DocModifiedDate
    {
      get
      {
        return this.m_docModifiedDate;
      }
      set
      {
        this.m_docModifiedDate = value;
      }
    }

    public ValueType DocCreatedDate
    {
      get
      {
        return this.m_docCreatedDate;
      }
      set
      {
        this.m_docCreatedDate = value;
      }
    }

    public string DocText
    {
      get
      {
        return this.m_docText;
      }
      set
      {
        this.m_docText = value;
      }
    }

    public string DocFields
    {
      get
      {
        return this.m_docFields;
      }
      set
      {
        this.m_docFields = value;
      }
    }

    public int DocId
    {
      get
      {
        return this.m_docId;
      }
      set
      {
        this.m_docId = value;
      }
    }

    public int DocWordCount
    {
      get
      {
        return this.m_docWordCount;
      }
      set
      {
        this.m_docWordCount = value;
      }
    }

    public int DocTypeId
    {
      get
      {
        return this.m_docTypeId;
      }
      set
      {
        this.m_docTypeId = value;
      }
    }

    public bool WasDocError
    {
      [return: MarshalAs(UnmanagedType.U1)] 
      get
      {
        return this.m_wasDocError;
      }
      [param: MarshalAs(UnmanagedType.U1)]
      set
      {
        this.m_wasDocError = value;
      }
    }

    public string DocError
    {
      get
      {
        return this.m_docError;
      }
      set
      {
        this.m_docError = value;
      }
    }

    public Stream DocStream
    {
      get
      {
        return this.m_docStream;
      }
      set
      {
        this.m_docStream = value;
      }
    }

    public bool HaveDocBytes
    {
      [return: MarshalAs(UnmanagedType.U1)] 
      get
      {
        return this.m_haveDocBytes;
      }
      [param: MarshalAs(UnmanagedType.U1)]
      set
      {
        this.m_haveDocBytes = value;
      }
    }

    public byte[] DocBytes
    {
      get
      {
        return this.m_docBytes;
      }
      set
      {
        this.m_docBytes = value;
      }
    }
  }
}

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct NativeSlot
{
  /// <summary>
  /// Passes slot to Module1.FreeStreamHandle.
  /// </summary>
  [SpecialName]
  public static unsafe void Destroy(NativeSlot* slot)
  {
    Module1.FreeStreamHandle(slot);
  }
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
[NativeCppClass]
internal struct NativeCursor
{
  /// <summary>
  /// Passes cursor to Module1.FreeDataSourceHandle.
  /// </summary>
  [SpecialName]
  public static unsafe void Reset(NativeCursor* cursor)
  {
    Module1.FreeDataSourceHandle(cursor);
  }
}
