/*
 * Exercises Storage on fresh folders: making, copying, moving, listing and deleting files and
 * folders, paths relative to a RootDirectory, log appends, reads of a missing file and the size
 * text. The log test puts the usual log name back afterward.
 */
using System.IO;
using System.Linq;
using System.Text;
using dorriVan;
using Xunit;

namespace Tests.Library
{
    [Collection("phone")]
    public class StorageTests
    {
        static MemoryStream Text(string s) { return new MemoryStream(Encoding.UTF8.GetBytes(s)); }

        [Fact]
        public void Files_and_folders_are_made_copied_moved_listed_and_deleted()
        {
            string d = Phone.NewFolder();
            var stg = Storage.I;
            stg.CreateFile(d + "/a.txt", Text("hello"));
            // Copying into sub/ creates that folder, which is why GetDirectories later finds it
            // even after its only file is moved out.
            stg.CopyFile(d + "/a.txt", d + "/sub/b.txt");
            stg.MoveFile(d + "/sub/b.txt", d + "/c.log");
            stg.CreateFile(d + "/d.jpg", Text("x"));

            // The filter lists extensions split by '|', so d.jpg is left out; names come back
            // without the folder.
            Assert.Equal(new[] { "a.txt", "c.log" }, stg.GetFiles(d, "txt|log").OrderBy(f => f));
            Assert.Equal(new[] { "sub" }, stg.GetDirectories(d, "*.*"));
            Assert.Equal("hello", stg.GetTextFromFile(d + "/c.log"));
            Assert.Equal(5, stg.GetFileInfo(d + "/a.txt").Size);
            Assert.False(stg.FileExist(d + "/sub/b.txt"));
            Assert.Equal("hello", new StreamReader(stg.GetMemoryStream(d + "/a.txt")).ReadToEnd());

            var rooted = new Storage { RootDirectory = d };
            rooted.CreateFile("e/f/g.txt", Text("rooted"));
            Assert.True(stg.FileExist(d + "/e/f/g.txt"));
            Assert.Equal("rooted", rooted.GetTextFromFile("e/f/g.txt"));
            Assert.True(rooted.DeleteDirectory("e"));
            Assert.False(stg.DirectoryExist(d + "/e"));

            Assert.True(stg.DeleteDirectory(d));
            Assert.False(stg.DirectoryExist(d));
        }

        [Fact]
        public void The_log_file_gets_one_line_a_call()
        {
            Phone.Use();
            var stg = Storage.I;
            stg.LogFileName = Phone.NewFolder() + ".txt";
            try
            {
                stg.AddToLogFile("one");
                stg.AddToLogFile("two");
                // Each call adds its text and a line break; carriage returns are stripped so the
                // check holds whichever line ending is written.
                Assert.Equal("one\ntwo\n", stg.GetTextFromFile(stg.LogFileName).Replace("\r", ""));
            }
            finally { stg.LogFileName = "Log.txt"; }
        }

        [Fact]
        public void A_missing_file_reads_as_empty_text_and_size_minus_one()
        {
            Phone.Use();
            Assert.Equal("", Storage.I.GetTextFromFile("none/none.txt"));
            Assert.Equal(-1, Storage.I.GetFileSize("none/none.txt"));
        }

        [Theory]
        [InlineData(1023, "1023 Bytes")]
        [InlineData(1024, "1 KB")]
        [InlineData(5L * 1024 * 1024, "5 MB")]
        [InlineData(3L * 1024 * 1024 * 1024 + 512L * 1024 * 1024, "3.5 GB")]
        public void Size_as_text_takes_the_largest_unit_under_1024(long size, string text)
        {
            // The comma swap lets a culture with a decimal comma pass too; 3 GB plus 512 MB is 3.5
            // times 1024^3, so it reads 3.5 GB, while 1023 stays in bytes.
            Assert.Equal(text, Storage.GetSizeAsString(size).Replace(',', '.'));
        }
    }
}
