using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace evveVan.Engine
{
  /// <summary>
  /// Writes a report of the items of a SearchResults (see SearchResults.NewSearchReportJob) to
  /// OutputFile, or to OutputString when OutputToString is set. Each Execute builds a new native
  /// DSearchReportJob, a DOutputBase, and runs it like RunIndexMergeJob runs its job.
  /// </summary>
  public class SearchReportJob : NetJobBase
  {
    private SearchResults m_results;
    private OutputFormats m_outputFormat;
    private string m_outputFile;
    private bool m_outputToString;
    private int m_outputStringMaxSize;
    private string m_outputString;
    private unsafe DSearchReportJob* m_reportJob;
    /// <summary>
    /// The report settings, in the order they were made, applied to each new native job.
    /// </summary>
    private readonly System.Collections.Generic.List<Action<IntPtr>> m_reportSettings = new System.Collections.Generic.List<Action<IntPtr>>();

    /// <summary>
    /// NetJobBase only stores the name and never reads it, so none is given.
    /// </summary>
    public unsafe SearchReportJob()
      : base((sbyte*) 0)
    {
      ApiObjectCounter.OnCreate(ApiObjectCounter.ApiObjectType.otSearchReportJob);
    }

    /// <summary>
    /// Keeps a reference only; the results are read when Execute runs.
    /// </summary>
    public void SetResults(SearchResults results)
    {
      this.m_results = results;
    }

    /// <summary>
    /// Shows words words on each side of each hit; exact asks for exactly that many.
    /// </summary>
    public unsafe void SetContextWords(int words, [MarshalAs(UnmanagedType.U1)] bool exact)
    {
      this.m_reportSettings.Add(job => Module1.SetSearchReportCount((DSearchReportJob*) job, words, exact ? 1 : 0));
    }

    /// <summary>
    /// Sets the report's first-N count to n (a count mode: it replaces SetContextWords and
    /// SetModeFlag).
    /// </summary>
    public unsafe void SetFirstN(int n)
    {
      this.m_reportSettings.Add(job => Module1.SetSearchReportFirstN((DSearchReportJob*) job, n));
    }

    /// <summary>
    /// Sets the report's mode flag (a count mode: it replaces SetContextWords and SetFirstN).
    /// </summary>
    public unsafe void SetModeFlag()
    {
      this.m_reportSettings.Add(job => Module1.SetSearchReportModeFlag((DSearchReportJob*) job));
    }

    /// <summary>
    /// Reports every item of the results (the default).
    /// </summary>
    public unsafe void SelectAll()
    {
      this.m_reportSettings.Add(job => Module1.SetSearchReportAllItems((DSearchReportJob*) job));
    }

    /// <summary>
    /// Reports the items first to last (counted from 0) and those of earlier ranges, not all.
    /// </summary>
    public unsafe void SelectItems(int first, int last)
    {
      this.m_reportSettings.Add(job => Module1.MarkSearchReportRange((DSearchReportJob*) job, first, last));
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

    /// <summary>
    /// 0 or less, or more than 65536, gives 65536 (UpdateOutputLimits).
    /// </summary>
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

    /// <summary>
    /// Reports the items selected (every item by default) with the settings chosen. A non-blank
    /// OutputFile takes precedence over OutputToString (UpdateOutputLimits). Returns false when
    /// no results are set, when they hold no native list, or when the job's error info records
    /// an error.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    public override unsafe bool Execute()
    {
      if (this.m_results == null)
        return false;
      DSearchResults* results = this.m_results.getImplementation();
      if (results == (DSearchResults*) null)
      {
        GC.KeepAlive((object) this);
        return false;
      }
      this.freeJob();
      this.makeJob();
      DSearchReportJob* job = this.m_reportJob;
      if (job == (DSearchReportJob*) null)
      {
        GC.KeepAlive((object) this);
        return false;
      }
      // The output file is the DStringProperty at +368 of the DOutputBase; its text at +380 is what
      // UpdateOutputLimits tests.
      fixed (char* outputFile = this.m_outputFile ?? string.Empty)
        Module1.AssignWideText((DStringProperty*) ((IntPtr) job + 368), outputFile);
      Module1.SetOutputFormat((DOutputBase*) job, (int) this.m_outputFormat);
      if (this.m_outputToString)
        Module1.SetOutputMaxLength((DOutputBase*) job, this.m_outputStringMaxSize);
      Module1.SetSearchReportAllItems(job);
      foreach (Action<IntPtr> setting in this.m_reportSettings)
        setting((IntPtr) job);
      Module1.InitSearchReportOutput(job);
      Module1.MarkJobRunning((DJobBase*) job);
      Module1.MakeSearchReport((dtsSearchResults*) results, &job->report);
      int failed = Module1.GetErrorMessageCount(Module1.GetJobErrorInfo((DJobBase*) job)) > 0 ? 1 : 0;
      Module1.MarkJobCompleted((DJobBase*) job, failed);
      this.Errors.Load(Module1.GetJobErrorInfo((DJobBase*) job));
      if (this.m_outputToString)
        this.m_outputString = Module1.MakeManagedString((DString*) ((IntPtr) job + 400));
      GC.KeepAlive((object) this);
      return failed == 0;
    }

    private unsafe void makeJob()
    {
      // As FileConverter.makeJob: if construction throws, the raw block is freed and the exception
      // propagates; if allocation returns null, the field stays null.
      if (this.m_reportJob == (DSearchReportJob*) null)
      {
        DSearchReportJob* allocated = (DSearchReportJob*) Module1.@new(884U);
        DSearchReportJob* reportJobPtr;
        try
        {
          reportJobPtr = allocated != (DSearchReportJob*) null ? Module1.ConstructSearchReportJob(allocated) : (DSearchReportJob*) 0;
        }
        catch
        {
          Module1.delete((void*) allocated, 884U);
          throw;
        }
        this.m_reportJob = reportJobPtr;
      }
      GC.KeepAlive((object) this);
    }

    private unsafe void freeJob()
    {
      DSearchReportJob* reportJob = this.m_reportJob;
      if (reportJob == (DSearchReportJob*) null)
        return;
      Module1.DestroySearchReportJob(reportJob, 1U);
      this.m_reportJob = (DSearchReportJob*) 0;
    }

    private void ReleaseReportJob()
    {
      this.m_results = (SearchResults) null;
      ApiObjectCounter.OnDelete(ApiObjectCounter.ApiObjectType.otSearchReportJob);
    }

    protected override void DisposeUnmanagedItems()
    {
      this.freeJob();
      base.DisposeUnmanagedItems();
    }

    [HandleProcessCorruptedStateExceptions]
    protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
      if (disposing)
      {
        try
        {
          this.ReleaseReportJob();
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
}
