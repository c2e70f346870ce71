namespace evveVan.Engine
{
  /// <summary>
  /// Error code of a job message, as JobErrorInfo.Code gives it and HasErrorCode looks it up. The
  /// code names no code and compares with none, so no member is declared.
  /// </summary>
  public enum ErrorCodes
  {
  }
}
