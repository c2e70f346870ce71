using System;
using System.Collections.Specialized;

namespace evveVan.Engine
{
  /// <summary>
  /// Managed copy of one result, built by Converters.MakeResultsItem. A search status handler may
  /// set VetoThisItem to drop the item, or change Score and set ChangedItemScore to have the new
  /// score written back (RaiseItemFound).
  /// </summary>
  public class SearchResultsItem
  {
    public string Filename { get; set; }
    public string DisplayName { get; set; }
    public string Location { get; set; }
    public string ShortName { get; set; }
    public string Title { get; set; }
    public int WordCount { get; set; }
    public int Size { get; set; }
    public int IndexedBy { get; set; }
    public DateTime ModifiedDate { get; set; }
    public DateTime CreatedDate { get; set; }
    public TypeId TypeId { get; set; }
    public int HitCount { get; set; }
    public int WhichIndex { get; set; }
    public int Score { get; set; }
    public int ScorePercent { get; set; }
    public int DocId { get; set; }
    public int[] Hits { get; set; }
    public string IndexRetrievedFrom { get; set; }
    public string Synopsis { get; set; }
    public int[] HitDetails { get; set; }
    public int[] HitsByWord { get; set; }
    public StringDictionary UserFields { get; set; }
    public int PhraseCount { get; set; }
    public bool VetoThisItem { get; set; }
    public bool ChangedItemScore { get; set; }
  }
}
