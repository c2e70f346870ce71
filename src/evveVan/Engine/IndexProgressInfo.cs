namespace evveVan.Engine
{
  /// <summary>
  /// Progress of an index job as passed to IIndexStatusHandler.OnProgressUpdate, filled from the
  /// native status records by InternalIndexJobUtil.CopyInfo.
  /// </summary>
  public class IndexProgressInfo
  {
    /// <summary>
    /// Which status was copied last: 2 a merge status, 3 a verify status (the kinds CJobStatus
    /// keeps at +708; 1 is index progress).
    /// </summary>
    public int StatusKind { get; set; }

    /// <summary>
    /// The status record's name text (+4).
    /// </summary>
    public string Name { get; set; }

    /// <summary>
    /// The status record's ints from +8 on, in record order: 10 for a merge status, 8 for a verify
    /// status. The code does not show what each one counts.
    /// </summary>
    public int[] StatusValues { get; set; }
  }
}
