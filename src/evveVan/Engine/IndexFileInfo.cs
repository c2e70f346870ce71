namespace evveVan.Engine
{
  /// <summary>
  /// Information about an index file, handed to managed code through an IndexFileInfoHandle. The
  /// code reads no member of it.
  /// </summary>
  public class IndexFileInfo
  {
  }
}
