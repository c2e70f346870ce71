using System;
using System.Collections.Generic;
using evveVan.Engine;

namespace evveVanExample
{
    /// <summary>
    /// The library's jobs on the command line's input: URLs are crawled, files make a result list
    /// (whole numbers among the arguments are the hit offsets given to each file's item).
    /// </summary>
    static partial class Program
    {
        static void Main(string[] args)
        {
            // The server is used only to read the version, and is disposed straight away.
            using (Server server = new Server())
                Console.WriteLine("Engine version {0}.{1} build {2}", server.MajorVersion, server.MinorVersion, server.Build);
            List<string> files = new List<string>();
            List<int> hits = new List<int>();
            foreach (string arg in args)
            {
                int hit;
                // URLs are crawled at once, so their output comes before the result list. Any
                // whole number, "-5" too, becomes a hit offset.
                if (arg.StartsWith("http://") || arg.StartsWith("https://"))
                    Crawl(arg);
                else if (int.TryParse(arg, out hit))
                    hits.Add(hit);
                else
                    files.Add(arg);
            }
            using (SearchResults results = new SearchResults())
            {
                foreach (string file in files)
                    results.AddItem(file, 0, hits.ToArray());
                // GetNthDoc returns false at the first index past the last item, which ends the
                // loop.
                for (int i = 0; results.GetNthDoc(i); i++)
                {
                    SearchResultsItem item = results.CurrentItem;
                    Console.WriteLine("{0}: \"{1}\", {2} bytes, hits {3}", results.DocName, item.Title, item.Size, string.Join(" ", results.DocHits));
                }
                using (SearchReportJob report = results.NewSearchReportJob())
                {
                    report.OutputToString = true;
                    // Two context words around each hit. With one word, the tests get "three four
                    // five" around "four".
                    report.SetContextWords(2, false);
                    if (report.Execute())
                        Console.Write(report.OutputString);
                    else
                        Console.WriteLine("Report failed: {0}", report.Errors.Message(0));
                }
                // Only the first item is converted. The check makes sure item 0 exists.
                if (results.Count > 0)
                    using (FileConverter converter = new FileConverter())
                    {
                        converter.SetInputItem(results, 0);
                        converter.OutputToString = true;
                        // Hit words come out wrapped, as in "alpha [beta] gamma".
                        converter.BeforeHit = "[";
                        converter.AfterHit = "]";
                        Console.WriteLine(converter.Execute() ? converter.OutputString : "Conversion failed: " + converter.Errors.Message(0));
                    }
            }
        }
    }
}
