namespace evveVan.Engine
{
  /// <summary>
  /// Progress of an index job as passed to IIndexStatusHandler.OnProgressUpdate; it is filled from
  /// the native dtsIndexProgressInfo by InternalIndexJobUtil.CopyInfo, which is not written yet, so
  /// its members are not in the code.
  /// </summary>
  public class IndexProgressInfo
  {
  }
}
