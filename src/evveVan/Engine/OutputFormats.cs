namespace evveVan.Engine
{
  /// <summary>
  /// Output format id, stored at DOutputBase +444 by SetOutputFormat. The code names no format and
  /// compares with none, so no member is declared.
  /// </summary>
  public enum OutputFormats
  {
  }
}
