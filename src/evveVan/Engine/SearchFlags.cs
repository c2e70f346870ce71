using System;

namespace evveVan.Engine
{
  /// <summary>
  /// Flags of the search that made a result list (dtsSR_GetSearchFlags). The search job keeps the
  /// same word at DSearchJob +3670; its setters give these bits their meaning. Bits 2, 4 and 8 are
  /// set by setters that say nothing of their meaning, so they are not named.
  /// </summary>
  [Flags]
  public enum SearchFlags
  {
    /// <summary>Set when the fuzziness is above 0 (SetSearchJobFuzziness).</summary>
    Fuzzy = 1,
    Synonyms = 16,
    UserSynonyms = 32,
    WordNet = 64,
    WordNetRelated = 128,
  }
}
