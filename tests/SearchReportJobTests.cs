using System.IO;
using System.Threading;
using evveVan.Engine;
using Xunit;

namespace evveVanNetApi4.Tests
{
    public class SearchReportJobTests
    {
        static SearchResults TwoItems(TempFolder folder)
        {
            SearchResults results = new SearchResults();
            // Hit 3 is "four", so one context word gives "three four five". Hit 0 is "red", which
            // has nothing before it, so it gives "red green".
            results.AddItem(folder.Write("first.txt", "one two three four five six seven"), 0, new[] { 3 });
            results.AddItem(folder.Write("second.txt", "red green blue yellow"), 0, new[] { 0 });
            return results;
        }

        static SearchReportJob ToString(SearchResults results)
        {
            SearchReportJob job = results.NewSearchReportJob();
            job.OutputToString = true;
            job.SetContextWords(1, false);
            return job;
        }

        [Fact]
        public void ReportsEachItemWithContextAroundItsHits()
        {
            using (TempFolder folder = new TempFolder())
            using (SearchResults results = TwoItems(folder))
            using (SearchReportJob job = ToString(results))
            {
                Assert.True(job.Execute());
                Assert.Contains("three four five", job.OutputString);
                // "two" appears in neither file except just outside the context, so its absence
                // shows the one-word limit.
                Assert.DoesNotContain("two", job.OutputString);
                Assert.Contains("red green", job.OutputString);
                Assert.DoesNotContain("blue", job.OutputString);
                Assert.Equal(0, job.Errors.Count);
            }
        }

        [Fact]
        public void ReportsOnlyTheItemsOfARange()
        {
            using (TempFolder folder = new TempFolder())
            using (SearchResults results = TwoItems(folder))
            using (SearchReportJob job = ToString(results))
            {
                // Only the item at index 1 is reported.
                job.SelectItems(1, 1);
                Assert.True(job.Execute());
                Assert.Contains("second.txt", job.OutputString);
                Assert.DoesNotContain("first.txt", job.OutputString);
                // SelectAll clears the range for the next Execute.
                job.SelectAll();
                Assert.True(job.Execute());
                Assert.Contains("first.txt", job.OutputString);
            }
        }

        [Fact]
        public void AReportToAMissingFolderFailsWithItsErrors()
        {
            using (TempFolder folder = new TempFolder())
            using (SearchResults results = TwoItems(folder))
            using (SearchReportJob job = results.NewSearchReportJob())
            {
                // The "missing" folder is never created, so the report cannot be written.
                string file = Path.Combine(folder.Path, "missing", "report.txt");
                job.OutputFile = file;
                Assert.False(job.Execute());
                Assert.Equal(1, job.Errors.Count);
                Assert.Contains("could not be written", job.Errors.Message(0));
                Assert.Equal(file, job.Errors.Arg1(0));
                // A failed write gives code -1. Message past the last error returns null.
                Assert.Equal(-1, job.Errors.Code(0));
                Assert.True(job.Errors.HasErrorCode((ErrorCodes) (-1)));
                Assert.Null(job.Errors.Message(1));
            }
        }

        [Fact]
        public void RunsInAThreadAsExecuteDoes()
        {
            using (TempFolder folder = new TempFolder())
            using (SearchResults results = TwoItems(folder))
            using (SearchReportJob job = ToString(results))
            {
                Assert.True(job.Execute());
                string direct = job.OutputString;
                // Cleared, so that the check below can only pass on output from the thread.
                job.OutputString = null;
                Assert.True(job.ExecuteInThread());
                // A second start while the first thread has not been waited for returns false.
                Assert.False(job.ExecuteInThread());
                Assert.True(job.IsThreadDone(Timeout.Infinite));
                Assert.Equal(direct, job.OutputString);
                // Once IsThreadDone has returned true, a new run can start.
                Assert.True(job.ExecuteInThread());
                Assert.True(job.IsThreadDone(10000));
            }
        }
    }
}
