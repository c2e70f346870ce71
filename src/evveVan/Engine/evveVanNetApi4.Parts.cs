using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;

namespace evveVan.Engine
{
  internal partial class Converters
  {
    /// <summary>
    /// Copies a native block whose first int is the number of ints that follow it. A count of 0
    /// (or less) gives an empty array; callers pass only blocks that are not blank.
    /// </summary>
    public static unsafe int[] MakeNetArray(int* data)
    {
      int count = *data;
      return Converters.MakeNetArray(data + 1, count > 0 ? count : 0);
    }
  }

  public partial class SearchResults
  {
    /// <summary>
    /// Destroys the native results held, if any, and forgets them.
    /// </summary>
    private unsafe void deleteResults()
    {
      DSearchResults* results = this.m_results;
      if (results != (DSearchResults*) null)
      {
        Module1.DestroySearchResults(results);
        Module1.delete((void*) results, 628U);
        this.m_results = (DSearchResults*) 0;
      }
    }

    protected override void DisposeUnmanagedItems()
    {
      this.deleteResults();
    }
  }

  public abstract partial class NetJobBase
  {
    /// <summary>
    /// Starts Execute in a thread of its own. False when a run is already going on.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    public bool ExecuteInThread()
    {
      if (!this.SetExecuting(true))
        return false;
      this.bDone = false;
      this.executingDelegate = new NetJobBase.ExecuteDelegate(this.Execute);
      this.asrExecutingResult = this.executingDelegate.BeginInvoke((AsyncCallback) null, (object) null);
      return true;
    }

    /// <summary>
    /// True when the run started by ExecuteInThread has ended, waiting up to waitMilliseconds for
    /// it (Timeout.Infinite waits until it ends).
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    public bool IsThreadDone(int waitMilliseconds)
    {
      return this.IsThreadDoneWaitImp(waitMilliseconds);
    }

    /// <summary>
    /// Waits for a job running in its thread to end, then destroys the native job (its error
    /// record and strings) and forgets it.
    /// </summary>
    private unsafe void freeJob()
    {
      this.IsThreadDoneWaitImp(Timeout.Infinite);
      DJobBase* job = this.pJob;
      if (job != (DJobBase*) null)
      {
        Module1.FreeErrorInfo(Module1.GetJobErrorInfo(job));
        Module1.delete((void*) job);
        this.pJob = (DJobBase*) 0;
      }
    }

    /// <summary>
    /// True when no Execute is running in a thread, or when the running one ends within ms
    /// milliseconds (Timeout.Infinite waits for it); its end is then collected and the job is
    /// marked done and no longer executing.
    /// </summary>
    private bool IsThreadDoneWaitImp(int ms)
    {
      IAsyncResult result = this.asrExecutingResult;
      if (result == null)
        return true;
      if (!result.IsCompleted && !result.AsyncWaitHandle.WaitOne(ms))
        return false;
      try
      {
        this.executingDelegate.EndInvoke(result);
      }
      finally
      {
        this.asrExecutingResult = (IAsyncResult) null;
        this.executingDelegate = (NetJobBase.ExecuteDelegate) null;
        this.bDone = true;
        this.SetExecuting(false);
      }
      return true;
    }
  }

  public partial class FileConverter
  {
    public FileConverter()
    {
      ApiObjectCounter.OnCreate(ApiObjectCounter.ApiObjectType.otFileConverter);
      this.m_errors = new JobErrorInfo();
    }

    /// <summary>
    /// Converts the input (InputFile, else InputText, else InputBytes, else InputStream) with Hits
    /// marked to OutputFormat, into OutputFile, or into OutputString when OutputToString is set and
    /// no OutputFile is given; then sets DetectedTypeId and Errors. Each run builds a new native
    /// job. The job has no field for TimeoutSeconds, InputFields, HitsByWord or the strings of
    /// ExtractionOptions (only its Flags), so those are not passed on. AlphabetLocation goes to its
    /// property (+596), which no field of the engine record takes.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    public unsafe bool Execute()
    {
      this.freeJob();
      this.makeJob();
      DFileConvertJob* job = this.m_convertJob;
      if (job == (DFileConvertJob*) null)
      {
        GC.KeepAlive((object) this);
        return false;
      }
      byte[] text = this.m_inputText != null ? Encoding.UTF8.GetBytes(this.m_inputText + "\0") : (byte[]) null;
      byte[] bytes = this.m_inputBytes;
      if (bytes == null && this.m_inputStream != null)
      {
        MemoryStream copy = new MemoryStream();
        this.m_inputStream.CopyTo(copy);
        bytes = copy.ToArray();
      }
      MemoryStreamHolder holder = default(MemoryStreamHolder);
      dtsInputStream streamRecord = default(dtsInputStream);
      DExtractionOptions extraction = default(DExtractionOptions);
      int failed;
      fixed (byte* textPtr = text)
      {
        try
        {
          string[] strings = { this.m_inputFile, this.m_alphabetLocation, this.m_indexRetrievedFrom };
          for (int i = 0; i < strings.Length; ++i)
          {
            fixed (char* s = strings[i] ?? string.Empty)
              Module1.AssignWideText((DStringProperty*) ((IntPtr) job + 564 + i * 32), s);
          }
          if (textPtr != (byte*) null)
            Module1.ConvertTextFile(job, (sbyte*) textPtr, (sbyte*) null, this.m_inputTypeId);
          else if (bytes != null)
          {
            DMemoryInputStream* stream = Module1.ConstructMemoryStream((DMemoryInputStream*) Module1.@new(1904U));
            Module1.AttachMemoryStream(&holder, stream);
            fixed (byte* data = bytes)
              Module1.AppendBuffer(stream, (sbyte*) data, bytes.Length);
            Module1.ExportStreamInfo((DInputStreamBase*) stream, &streamRecord);
            Module1.SetConvertJobStream(job, &streamRecord);
          }
          fixed (int* hits = this.m_hits)
            Module1.SetConvertHitsPrimary(job, hits, this.m_hits != null ? this.m_hits.Length : 0);
          // The seven output strings (+144 to +336) and the output file (+368) of the DOutputBase.
          string[] output = { this.m_beforeHit, this.m_afterHit, this.m_header, this.m_footer, this.m_htmlHead, this.m_baseHRef, this.m_docTypeTag, this.m_outputFile };
          for (int i = 0; i < output.Length; ++i)
          {
            fixed (char* s = output[i] ?? string.Empty)
              Module1.AssignWideText((DStringProperty*) ((IntPtr) job + 144 + i * 32), s);
          }
          Module1.SetOutputFormat((DOutputBase*) job, (int) this.m_outputFormat);
          if (this.m_outputToString)
            Module1.SetOutputMaxLength((DOutputBase*) job, this.m_outputStringMaxSize);
          Module1.SetConvertJobCode(job, (int) this.m_flags);
          Module1.SetConvertDocId(job, this.m_inputDocId);
          Module1.SetConvertJobType(job, this.m_inputTypeId);
          if (this.m_extractionOptions != null)
          {
            Module1.SetExtractionFlags(&extraction, (int) this.m_extractionOptions.Flags);
            Module1.CopyConvertJobOptions(job, &extraction);
          }
          if (this.m_pIndexCache != (dtsIndexCache*) null)
            Module1.SetJobCache(job, Module1.GetCacheHandle(this.m_pIndexCache));
          Module1.MarkJobRunning((DJobBase*) job);
          short result;
          Module1.dtssConvertFile2((dtsFileConvertJob2*) ((IntPtr) job + 724), &result);
          failed = result != (short) 0 || Module1.GetErrorMessageCount(Module1.GetJobErrorInfo((DJobBase*) job)) > 0 ? 1 : 0;
          Module1.MarkJobCompleted((DJobBase*) job, failed);
        }
        finally
        {
          // The input text and stream were lent for the run only.
          Module1.SetConvertJobStream(job, (dtsInputStream*) null);
          Module1.ReleaseMemoryStream(&holder);
        }
      }
      if (this.m_outputToString)
        this.m_outputString = Module1.MakeManagedString((DString*) ((IntPtr) job + 400));
      this.m_detectedTypeId = Module1.GetConvertTypeId(job);
      if (this.m_errors == null)
        this.m_errors = new JobErrorInfo();
      this.m_errors.Load(Module1.GetJobErrorInfo((DJobBase*) job));
      GC.KeepAlive((object) this);
      return failed == 0;
    }

    /// <summary>
    /// Destroys the native convert job, if one was made, and forgets it.
    /// </summary>
    private unsafe void freeJob()
    {
      DFileConvertJob* job = this.m_convertJob;
      if (job != (DFileConvertJob*) null)
      {
        Module1.DestroyConvertJob(job);
        Module1.delete((void*) job, 3404U);
        this.m_convertJob = (DFileConvertJob*) 0;
      }
    }
  }

  public partial class IndexCache
  {
    /// <summary>
    /// Pushes AutoReopenTime and AutoCloseTime to the native cache.
    /// </summary>
    private unsafe void updateOptions()
    {
      dtsIndexCache* cache = this.pCache;
      if (cache == (dtsIndexCache*) null)
        return;
      dtsIndexCacheOptions options = default(dtsIndexCacheOptions);
      options.autoReopenTime = this.m_autoReopenTime;
      options.autoCloseTime = this.m_autoCloseTime;
      Module1.SetIndexCacheOptions(cache, &options);
    }

    /// <summary>
    /// Reads the open-index, in-use and hit counters back from the native cache.
    /// </summary>
    private unsafe void updateStatus()
    {
      dtsIndexCache* cache = this.pCache;
      if (cache == (dtsIndexCache*) null)
        return;
      dtsIndexCacheStatus status = default(dtsIndexCacheStatus);
      Module1.GetIndexCacheStatus(cache, &status);
      this.m_openIndexCount = status.openIndexCount;
      this.m_inUseCount = status.inUseCount;
      this.m_hitCount = status.hitCount;
    }
  }
}
