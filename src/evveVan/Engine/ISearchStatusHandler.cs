namespace evveVan.Engine
{
  /// <summary>
  /// Receives a search job's progress; the job holds it through a GCHandle (StatusHandlerSlot).
  /// </summary>
  public interface ISearchStatusHandler
  {
    /// <summary>
    /// Called for each item found. VetoThisItem and ChangedItemScore set on item are read back
    /// after the call.
    /// </summary>
    void OnFound(SearchResultsItem item);

    void OnSearchingFile(string filename);

    void OnSearchingIndex(string indexPath);
  }
}
