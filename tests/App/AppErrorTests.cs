/*
 * Checks how MainPage reacts to bad input: an empty name in each of four prompts, a favorite whose
 * folder has been deleted, a paste onto a file, and a delete of a file already gone from disk.
 * Each test builds its files with MakeFiles inside its own Folder, calls Start, and drives the
 * page through AppPhone's touch helpers. It then reads the message boxes shown, or the texts the
 * tray's indicator showed.
 */
using System.IO;
using System.Linq;
using Localization;
using WindowsPhone.Host;
using wPhoExplorer;
using Xunit;

namespace Tests.App
{
    /// <summary>The errors the app checks for, as the user meets them on MainPage.</summary>
    [Collection("phone")]
    public class AppErrorTests : AppPhone
    {
        [Fact]
        public void An_empty_name_in_each_prompt_is_refused_with_a_message()
        {
            // "Sub\\" ends in a backslash, so MakeFiles creates it as a folder; "f.txt" becomes a
            // file.
            MakeFiles("Sub\\", "f.txt");
            Start();
            EnterFolder(Folder);
            Panel(2);
            Pick("lstFiles", "f.txt");
            Action("Rename");
            Prompt("");
            Panel(1);
            Action("Create Folder");
            Prompt("");
            TapFolder("Sub");
            Action("Rename Folder");
            Prompt("");
            Action("Add to favorites");
            Prompt("");

            // The messages come in prompt order: file rename, create folder, rename folder, then
            // the favorite title, whose text comes from the localized resources.
            Assert.Equal(new[] { "File name is empty !", "Folder name is empty !", "Folder name is empty !", wAppResources.FieldIsEmpty }, Messages());
            // None of the refused prompts changed anything: Sub is still the only folder, f.txt
            // still exists, and no favorite points at Sub.
            Assert.Equal(new[] { "Sub" }, Items("lbDirs"));
            Assert.True(File.Exists(Disk("f.txt")));
            Assert.DoesNotContain("\\" + Folder + "\\Sub", Ui.Invoke(() => Model.I.Favorites.Items.Select(f => f.FullPath).ToList()));
        }

        [Fact]
        public void A_favorite_whose_folder_is_gone_says_the_path_does_not_exist()
        {
            MakeFiles("Gone\\");
            Start();
            EnterFolder(Folder);
            Panel(1);
            TapFolder("Gone");
            Action("Add to favorites");
            Prompt("gone " + Folder);
            // The folder is deleted on disk after its favorite is saved, so the favorite's path no
            // longer exists.
            Directory.Delete(Disk("Gone"));

            Panel(0);
            // The watcher must be made before the double tap, because it only records the
            // indicator's text as it changes.
            var tray = WatchTray();
            DoubleTapItem("lstFavorites", "Gone");
            Assert.Contains("Path not exists", tray.Texts);
            // The panorama stays on favorites (index 0), and the current path stays at the test
            // folder.
            Assert.Equal(0, Ui.Invoke(() => Model.I.SelectedPanoramaIndex));
            Assert.Equal("\\" + Folder, Ui.Invoke(() => Model.I.Folders.CurrentPath));
            // Removing the favorite matters because favorites are saved to a file that later
            // starts load again.
            Pick("lstFavorites", "Gone");
            Action("Remove favorite");
        }

        [Fact]
        public void A_paste_onto_a_file_and_a_delete_of_a_missing_file_show_the_error()
        {
            MakeFiles("a.txt", "b.txt");
            Start();
            EnterFolder(Folder);
            Panel(2);
            Pick("lstFiles", "a.txt");
            Action("Copy");
            Pick("lstFiles", "b.txt");
            // Pasting with a file picked as the target fails, and the system's path error appears
            // in a message box.
            Action("Paste");
            Assert.Contains("The system cannot find the path specified.", Messages());

            // b.txt is deleted on disk but still listed, so Delete hits a missing file and reports
            // it through the tray.
            File.Delete(Disk("b.txt"));
            Pick("lstFiles", "b.txt");
            var tray = WatchTray();
            Action("Delete");
            Assert.Contains("Delete problem. b.txt", tray.Texts);
        }
    }
}
