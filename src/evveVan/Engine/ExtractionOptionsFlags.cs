namespace evveVan.Engine
{
  /// <summary>
  /// Flags of ExtractionOptions, the word at DExtractionOptions +268 that SetExtractionFlags stores.
  /// The code names no flag and tests none, so no member is declared.
  /// </summary>
  public enum ExtractionOptionsFlags
  {
  }
}
