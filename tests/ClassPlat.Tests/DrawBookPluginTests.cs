/*
 * Checks that DrawBookPageCache.FromUrl downloads a page into the book's subfolder of
 * ConfigBase.DrawbookPageDirectory, and that a second call for the same book and page returns the
 * same path without fetching again.
 */
using System.IO;
using IxroVo.CoreLibrary.CoreBase;
using IxroVo.DrawBookPlugin;
using Xunit;

namespace ClassPlat.Tests
{
    public class DrawBookPluginTests
    {
        [Fact]
        public void PageCache_FetchesAPageOnce_IntoItsBookFolder()
        {
            using (var server = new TestServer())
            using (var cache = new TempCache())
            {
                ConfigBase.DrawbookPageDirectory = cache.Root;
                server.Enqueue("page one");
                string url = server.Address + "/pages/p1.jpg";

                string first = DrawBookPageCache.FromUrl("b1", "p1", url);
                string second = DrawBookPageCache.FromUrl("b1", "p1", url);

                Assert.Equal(Path.Combine(cache.Root, "b1", "p1.jpg"), first);
                Assert.Equal(first, second);
                Assert.Equal("page one", File.ReadAllText(first));
                // Only one body was queued, and a single recorded request proves the second call
                // was answered from the file on disk.
                Assert.Single(server.RequestUrls);
            }
        }
    }
}
