/*
 * Tests the native file, folder and screen helpers against a device root on disk. NewDevice points
 * Device.Root at a new temp folder, so backslash paths such as \Docs map into it. The tests create
 * files there with System.IO and check them through DirectoryX, FileX and StorageX, or save the
 * screen and read it back from the media library.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System.Windows.Media.Imaging;
using dorriVan;
using Microsoft.Xna.Framework.Media;
using WindowsPhone.Host;
using WindowsPhone.Native;
using wxNativeCOM;
using Xunit;

namespace Tests.Native
{
    [Collection("phone")]
    public class NativeTests
    {
        /// <summary>A fresh device root; returns it.</summary>
        static string NewDevice()
        {
            Device.Root = Path.Combine(Path.GetTempPath(), "wphone-native-" + Guid.NewGuid().ToString("N"));
            return Device.Root;
        }

        static string Names(IEnumerable<DirectoryX> items)
        {
            // Ordinal order puts upper case first, so Sub comes before a.txt.
            return string.Join(",", items.Select(i => i.RAW.cFileName).OrderBy(n => n, StringComparer.Ordinal));
        }

        [Fact]
        public void DirectoryX_lists_the_files_and_folders_of_a_folder()
        {
            string root = NewDevice();
            Directory.CreateDirectory(Path.Combine(root, "Docs", "Sub"));
            File.WriteAllText(Path.Combine(root, "Docs", "a.txt"), "hello");

            List<DirectoryX> items = DirectoryX.GetFilesAndFolders("\\Docs\\*.*");
            Assert.Equal("Sub,a.txt", Names(items));
            WIN32_FIND_DATA file = items.Single(i => i.RAW.cFileName == "a.txt").RAW;
            // A plain written file reports only the Archive attribute; the folder below reports
            // only Directory.
            Assert.Equal(FileAttributes.Archive, file.dwFileAttributes);
            Assert.Equal(5, file.GetFileSize());
            Assert.InRange(file.ftLastWriteTime.GetDateTime(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
            Assert.InRange(file.ftCreationTime.GetDateTime(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
            Assert.Equal(FileAttributes.Directory, items.Single(i => i.RAW.cFileName == "Sub").RAW.dwFileAttributes);

            // Docs is the only folder at the root; ToString gives its name and FullPath the rooted
            // path.
            DirectoryItem docs = DirectoryX.GetDirectories("\\").Single();
            Assert.Equal("Docs", docs.ToString());
            Assert.Equal("\\Docs", docs.FullPath);
            Assert.True(DirectoryX.Exists("\\Docs\\Sub"));
            Assert.False(DirectoryX.Exists("\\Docs\\a.txt"));
        }

        [Fact]
        public void StorageX_copies_cuts_and_removes_files_and_folders()
        {
            string root = NewDevice();
            Assert.True(FileX.CreateDirectory("\\A"));
            Assert.True(FileX.CreateDirectory("\\B"));
            Assert.True(FileX.CreateDirectory("\\A\\Sub"));
            File.WriteAllText(Path.Combine(root, "A", "one.txt"), "1");
            File.WriteAllText(Path.Combine(root, "A", "Sub", "two.txt"), "22");

            // The last argument copies when false and moves when true, as the checks after each
            // call show.
            Assert.True(StorageX.CopyFiles(new List<FileItem> { new FileItem { FullFileName = "\\A\\one.txt" } }, "\\B", false));
            Assert.Equal("1", File.ReadAllText(Path.Combine(root, "B", "one.txt")));
            Assert.True(File.Exists(Path.Combine(root, "A", "one.txt")));
            Assert.True(StorageX.CopyFiles(new List<FileItem> { new FileItem { FullFileName = "\\B\\one.txt" } }, "\\A\\Sub", true));
            Assert.False(File.Exists(Path.Combine(root, "B", "one.txt")));
            Assert.True(File.Exists(Path.Combine(root, "A", "Sub", "one.txt")));

            // CopyDir puts the source folder itself inside the target, giving B\A\Sub\two.txt.
            Assert.True(StorageX.CopyDir("\\A", "\\B", false, false));
            Assert.Equal("22", File.ReadAllText(Path.Combine(root, "B", "A", "Sub", "two.txt")));
            // Moving B\A to the root fails because \A already exists there, leaving the Win32
            // already-exists code 183.
            Assert.False(StorageX.CopyDir("\\B\\A", "\\", true, false));
            Assert.Equal(183, FileX.ErrorCode);
            Assert.True(FileX.RenameDirectory("\\B\\A", "\\B\\C"));
            // After the rename there is no name clash, so C lands at the root with its contents
            // and B is left empty.
            Assert.True(StorageX.CopyDir("\\B\\C", "\\", true, false));
            Assert.Equal("Sub,one.txt", Names(DirectoryX.GetFilesAndFolders("\\C\\*")));
            Assert.Equal("", Names(DirectoryX.GetFilesAndFolders("\\B\\*")));

            // RemoveDir deletes A along with its file and its Sub folder.
            Assert.True(StorageX.RemoveDir("\\A"));
            Assert.False(Directory.Exists(Path.Combine(root, "A")));
            Assert.Equal("B,C", Names(DirectoryX.GetFilesAndFolders("\\*.*")));
        }

        [Fact]
        public void The_screen_is_saved_to_the_pictures()
        {
            NewDevice();
            // Every pixel gets the same colour, so any sampled pixel can be checked.
            Display.Pixels = Enumerable.Repeat(unchecked((int)0xFF2040C0), Display.Width * Display.Height).ToArray();
            try
            {
                Assert.Equal(unchecked((int)0xFF2040C0), ScreenX.GetCapturedWritableBitmap().Pixels[0]);
                ScreenX.SaveScreenToPictures();
                // Waits for UI work to finish so the picture is in the library before it is read.
                Assert.True(Ui.WaitIdle());
            }
            finally
            {
                // An all-zero pixel array is put back even if the capture fails.
                Display.Pixels = new int[Display.Width * Display.Height];
            }

            Picture picture = new MediaLibrary().Pictures.Single();
            Assert.StartsWith("SC_", picture.Name);
            var bitmap = new WriteableBitmap(1, 1);
            bitmap.LoadJpeg(picture.GetImage());
            Assert.Equal(480 * 800, bitmap.Pixels.Length);
            // Row 400, column 240 is the centre of the 480 by 800 image; each channel may be off
            // by 8 either way from the fill colour after JPEG compression.
            int p = bitmap.Pixels[400 * 480 + 240];
            Assert.InRange((p >> 16) & 0xFF, 0x18, 0x28);
            Assert.InRange((p >> 8) & 0xFF, 0x38, 0x48);
            Assert.InRange(p & 0xFF, 0xB8, 0xC8);
        }
    }
}
