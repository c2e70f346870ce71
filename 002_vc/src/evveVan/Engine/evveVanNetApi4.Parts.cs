using System;
using System.Runtime.InteropServices;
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
