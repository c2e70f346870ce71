using System.IO;
using evveVan.Engine;
using Xunit;

namespace evveVanNetApi4.Tests
{
    public class FileConverterTests
    {
        [Fact]
        public void ConvertsTextToHtmlWithHitsMarked()
        {
            using (FileConverter converter = new FileConverter())
            {
                converter.InputText = "<html><body><p>one two three</p></body></html>";
                // Hits are word offsets from 0 that skip the markup: 0 is "one" and 2 is "three".
                converter.Hits = new[] { 0, 2 };
                converter.BeforeHit = "<b>";
                converter.AfterHit = "</b>";
                // The value of TypeId.Html is used as the output format.
                converter.OutputFormat = (OutputFormats)TypeId.Html;
                converter.OutputToString = true;
                Assert.True(converter.Execute());
                Assert.Contains("<p><b>one</b> two <b>three</b></p>", converter.OutputString);
                // No input type is set, so the type is detected from the text.
                Assert.Equal(TypeId.Html, converter.DetectedTypeId);
                Assert.Equal(0, converter.Errors.Count);
            }
        }

        [Fact]
        public void ConvertsAFileToTheOutputFile()
        {
            using (TempFolder folder = new TempFolder())
            using (FileConverter converter = new FileConverter())
            {
                converter.InputFile = folder.Write("input.txt", "alpha beta gamma");
                converter.OutputFile = Path.Combine(folder.Path, "output.txt");
                // Offset 1 is "beta" in "alpha beta gamma".
                converter.Hits = new[] { 1 };
                converter.BeforeHit = "[";
                converter.AfterHit = "]";
                Assert.True(converter.Execute());
                // With no OutputFormat set, the text comes back as it was apart from the hit
                // markers.
                Assert.Equal("alpha [beta] gamma", File.ReadAllText(converter.OutputFile));
            }
        }

        [Fact]
        public void AMissingInputFileOrItemGivesAnError()
        {
            using (TempFolder folder = new TempFolder())
            using (SearchResults results = new SearchResults())
            {
                string missing = Path.Combine(folder.Path, "missing.txt");
                results.AddItem(missing, 0, new[] { 1 });
                // Naming the missing file directly or through the result item has to fail the same
                // way, with one error that has the path as its first argument.
                foreach (bool fromItem in new[] { false, true })
                {
                    using (FileConverter converter = new FileConverter())
                    {
                        if (fromItem) converter.SetInputItem(results, 0);
                        else converter.InputFile = missing;
                        converter.OutputToString = true;
                        Assert.False(converter.Execute());
                        Assert.Equal(1, converter.Errors.Count);
                        Assert.Equal("The input file could not be read", converter.Errors.Message(0));
                        Assert.Equal(missing, converter.Errors.Arg1(0));
                    }
                }
            }
        }

        [Fact]
        public void ConvertingAResultItemTwiceOpensItsIndexOnceInTheCache()
        {
            using (TempFolder folder = new TempFolder())
            using (SearchResults results = new SearchResults())
            using (IndexCache cache = new IndexCache(4))
            using (FileConverter converter = new FileConverter())
            {
                results.AddItem(folder.Write("doc.txt", "red green blue"), 0, new[] { 1 });
                converter.SetInputItem(results, 0);
                // Two runs on the same item: the first opens the index, the second finds it in the
                // cache, so each count is 1.
                converter.SetIndexCache(cache);
                converter.OutputToString = true;
                Assert.True(converter.Execute());
                Assert.True(converter.Execute());
                Assert.Equal(1, cache.OpenIndexCount);
                Assert.Equal(1, cache.HitCount);
            }
        }
    }
}
