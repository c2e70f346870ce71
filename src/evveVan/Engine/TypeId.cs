namespace evveVan.Engine
{
  /// <summary>
  /// Document type id, as results items and conversions report it. The code tests two ids: the
  /// title-as-name rule of GetSearchItemTitle treats 226 as HTML and 227 as PDF.
  /// </summary>
  public enum TypeId
  {
    Html = 226,
    Pdf = 227,
  }
}
