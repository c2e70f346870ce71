using System.IO;
using evveVan.Engine;
using Xunit;

namespace evveVanNetApi4.Tests
{
    /// <summary>
    /// Documents written by a test into a folder of its own, removed after it.
    /// </summary>
    public class TempFolder : System.IDisposable
    {
        /// <summary>
        /// The "N" format gives 32 hex digits with no hyphens. A new GUID for each instance keeps
        /// tests that run side by side out of each other's folders.
        /// </summary>
        public readonly string Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "evveVanTest" + System.Guid.NewGuid().ToString("N"));

        public TempFolder()
        {
            Directory.CreateDirectory(Path);
        }

        /// <summary>
        /// Returns the full path. An existing file of that name is overwritten.
        /// </summary>
        public string Write(string name, string text)
        {
            string file = System.IO.Path.Combine(Path, name);
            File.WriteAllText(file, text);
            return file;
        }

        public void Dispose()
        {
            // With true, the files in the folder go too; without it Delete fails on a folder that
            // is not empty.
            Directory.Delete(Path, true);
        }
    }

    public class ServerTests
    {
        [Fact]
        public void ReportsTheEngineVersion()
        {
            using (Server server = new Server())
            {
                // Pins the engine at 1.0 build 1; these numbers follow the engine's version.
                Assert.Equal(1, server.MajorVersion);
                Assert.Equal(0, server.MinorVersion);
                Assert.Equal(1, server.Build);
            }
        }
    }

    public class SearchResultsTests
    {
        [Fact]
        public void HoldsTheItemsAddedAndSelectsThem()
        {
            using (TempFolder folder = new TempFolder())
            using (SearchResults results = new SearchResults())
            {
                string first = folder.Write("first.html", "<html><head><title>First page</title></head><body>one two three</body></html>");
                string second = folder.Write("second.txt", "four five six seven");
                Assert.True(results.AddItem(first, 0, new[] { 1, 2 }));
                Assert.True(results.AddItem(second, 0, new[] { 3 }));
                string gone = Path.Combine(folder.Path, "gone.txt");
                // AddItem accepts a path that does not exist. The missing file shows only when
                // something reads it.
                Assert.True(results.AddItem(gone, 0, new[] { 4 }));
                Assert.Equal(3, results.Count);

                Assert.True(results.GetNthDoc(2));
                Assert.Equal(gone, results.DocName);

                Assert.True(results.GetNthDoc(1));
                Assert.Equal(second, results.CurrentItem.Filename);
                // A plain text file has no title of its own, so its file name is used. The HTML
                // file's title comes from its <title>.
                Assert.Equal("second.txt", results.CurrentItem.Title);
                Assert.Equal(new[] { 3 }, results.DocHits);
                Assert.Equal(second, results.DocName);

                Assert.True(results.GetNthDoc(0));
                Assert.Equal("First page", results.CurrentItem.Title);
                Assert.Equal(new[] { 1, 2 }, results.DocHits);

                // Past the end, GetNthDoc returns false and item 0, the last one selected, stays
                // current.
                Assert.False(results.GetNthDoc(3));
                Assert.Equal(first, results.CurrentItem.Filename);
                Assert.Equal(first, results.DocName);
            }
        }
    }
}
