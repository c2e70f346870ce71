namespace evveVan.Engine
{
  /// <summary>
  /// Receives an index job's progress, including merge and verify status; the job holds it through
  /// a GCHandle (StatusHandlerHandle).
  /// </summary>
  public interface IIndexStatusHandler
  {
    void OnProgressUpdate(IndexProgressInfo info);
  }
}
