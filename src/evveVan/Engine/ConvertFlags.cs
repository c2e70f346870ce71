using System;

namespace evveVan.Engine
{
  /// <summary>
  /// Flags of a conversion, the word at DFileConvertJob +760 that SetFileConvertFlag sets and clears
  /// bit by bit. The code names no flag and tests none, so no member is declared.
  /// </summary>
  [Flags]
  public enum ConvertFlags
  {
  }
}
