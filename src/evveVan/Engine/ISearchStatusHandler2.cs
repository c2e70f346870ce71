namespace evveVan.Engine
{
  /// <summary>
  /// Second status handler of a search job, held through a GCHandle (StatusHandler2Slot). The code
  /// calls no member of it.
  /// </summary>
  public interface ISearchStatusHandler2
  {
  }
}
