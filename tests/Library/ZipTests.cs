/*
 * Checks ZipHelper zipping a folder, listing and extracting its entries, and skipping entries
 * whose paths climb out of the target folder. Zip builds a small archive in memory, with each
 * entry holding "in " and its own name.
 */
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using dorriVan;
using Xunit;

namespace Tests.Library
{
    [Collection("phone")]
    public class ZipTests
    {
        static MemoryStream Zip(params string[] names)
        {
            var ms = new MemoryStream();
            using (var zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
                foreach (var n in names)
                    using (var w = new StreamWriter(zip.CreateEntry(n).Open())) w.Write("in " + n);
            // Rewinds so ZipHelper reads the archive from its start.
            ms.Position = 0;
            return ms;
        }

        [Fact]
        public void A_folder_zipped_lists_its_entries_and_extracts_all()
        {
            string d = Phone.NewFolder();
            var stg = Storage.I;
            stg.CreateFile(d + "/src/a.txt", new MemoryStream(Encoding.UTF8.GetBytes("alpha")));
            stg.CreateFile(d + "/src/sub/b.txt", new MemoryStream(Encoding.UTF8.GetBytes("beta")));

            new ZipHelper().CreateZip(d + "/f.zip", d + "/src");
            using (var zip = new ZipHelper(d + "/f.zip"))
            {
                // Entry names are relative to src and use '/' for subfolders.
                Assert.Equal(new[] { "a.txt", "sub/b.txt" }, zip.GetFileNamesInZip().OrderBy(n => n));
                zip.ExtractAll(d + "/out");
                Assert.Null(zip.GetFileStream("none.txt"));
            }
            Assert.Equal("alpha", stg.GetTextFromFile(d + "/out/a.txt"));
            Assert.Equal("beta", stg.GetTextFromFile(d + "/out/sub/b.txt"));
        }

        [Fact]
        public void Entries_outside_the_folder_are_skipped_by_ExtractAll_and_UnZip()
        {
            string d = Phone.NewFolder();
            var stg = Storage.I;
            using (var zip = new ZipHelper(Zip("ok.txt", "../evil.txt", "a/../../evil2.txt"), stg))
                zip.ExtractAll(d + "/x");
            new ZipHelper().UnZip(Zip("ok.txt", "../evil.txt"), d + "/y");

            Assert.Equal("in ok.txt", stg.GetTextFromFile(d + "/x/ok.txt"));
            Assert.Equal("in ok.txt", stg.GetTextFromFile(d + "/y/ok.txt"));
            // x/../evil.txt and x/a/../../evil2.txt would both land directly in d, as would
            // y/../evil.txt, so an empty file list for d shows all were skipped.
            Assert.Empty(stg.GetFiles(d));
        }
    }
}
