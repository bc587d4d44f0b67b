/*
 * Exercises each of the app's features end to end on a simulated phone: browsing, folder and file
 * actions, favorites, installed apps, the filter, properties, storage info, launchers, reboot,
 * about and refresh. Every test lays out its own files below Folder, calls Start for a fresh
 * MainPage, and drives lists, panorama panels, the app bar and popup menus through AppPhone's
 * helpers. Results are checked three ways. The disk is read through Disk and File or Directory.
 * The shared Model.I state is read on the UI thread. Told holds what the device was asked to do,
 * such as launches, browser or email drafts and reboots.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using dorriVan;
using Localization;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Scheduler;
using WindowsPhone.Host;
using wPhoExplorer;
using Xunit;
using Touch = WindowsPhone.Host.Touch;

namespace Tests.App
{
    /// <summary>The app's jobs A1-A13, each touched on MainPage and the pages it opens.</summary>
    [Collection("phone")]
    public class AppJobTests : AppPhone
    {
        /// <summary>Puts an app into the phone's registry (its manifest under \Applications\Install).</summary>
        static void InstallApp(Guid id, string title, bool withData)
        {
            // A minimal manifest holds only the product id in braces, a title and a version; A1
            // and A6 find that title in the installed list.
            string manifest = "<Deployment><App ProductID=\"{" + id + "}\" Title=\"" + title + "\" Version=\"1.0.0.0\" /></Deployment>";
            // Device.MapPath turns the phone path into a machine path below the device root, which
            // is where the installed list is read from.
            string install = Device.MapPath("\\Applications\\Install\\" + id + "\\Install");
            Directory.CreateDirectory(install);
            File.WriteAllText(Path.Combine(install, "WMAppManifest.xml"), manifest);
            // With withData, an isolated store holding one note.txt is also made; A6 expects to
            // see exactly that file under Show App Data.
            if (withData) { Directory.CreateDirectory(Device.MapPath("\\Applications\\Data\\" + id + "\\Data\\IsolatedStore")); File.WriteAllText(Device.MapPath("\\Applications\\Data\\" + id + "\\Data\\IsolatedStore\\note.txt"), "n"); }
        }

        [Fact]
        public void A1_start_shows_the_folders_of_root_loads_favorites_and_installed_sets_the_tile_and_opens_the_saved_panel()
        {
            MakeFiles("x.txt");
            var id = Guid.NewGuid();
            InstallApp(id, "App " + Folder, false);
            // The saved page index is set to 2 before Start so MainPage opens on the files panel.
            // It is set back to 0 right after, so the value does not carry over into other tests.
            Ui.Invoke(() => wLogger.I.Settings.SelectedPageIndex = 2);
            var page = Start();
            Ui.Invoke(() => wLogger.I.Settings.SelectedPageIndex = 0);

            Assert.Same(Model.I, Ui.Invoke(() => page.DataContext));
            // At root, the test folder shows in both the folder list and the files list; the files
            // list shows folders as well as files.
            Assert.Contains(Folder, Items("lbDirs"));
            Assert.Contains(Folder, Items("lstFiles"));
            Assert.Contains("App " + Folder, Ui.Invoke(() => Model.I.Installed.Items.Select(i => i.Title).ToList()));
            Assert.Equal(2, Ui.Invoke(() => Find<Panorama>("myPanorama").SelectedIndex));
            // The folder panel's header is the current folder's name plus a backslash; at root it
            // is just "\".
            Assert.Equal("\\", Header("piFolder"));
            // Start has also registered the scheduled background agent, which is looked up by its
            // name.
            Assert.NotNull(Ui.Invoke(() => ScheduledActionService.Find(wPhoExplorerAgent.ScheduledAgent.AgentName)));
        }

        [Fact]
        public void A2_browse_enters_a_folder_on_the_second_tap_and_goes_up_by_the_path_bar_dotdot_and_back()
        {
            MakeFiles("Sub\\f.txt", "g.txt");
            Start();
            // A first tap only selects the folder: the header stays at root, yet the files list
            // already shows what the folder holds.
            TapFolder(Folder);
            Assert.Equal("\\", Header("piFolder"));
            Assert.Equal(new[] { "g.txt", "Sub" }, Items("lstFiles"));
            // The second tap on the same folder enters it, so the header changes and the folder
            // panel lists only Sub.
            TapFolder(Folder);
            Assert.Equal(Folder + "\\", Header("piFolder"));
            Assert.Equal(new[] { "Sub" }, Items("lbDirs"));

            EnterFolder("Sub");
            Assert.Equal("Sub\\", Header("piFolder"));
            Assert.Equal(new[] { "f.txt" }, Items("lstFiles"));
            // The path bar's button for the test folder goes back to it. CurrentPath starts with a
            // backslash, whereas the header ends with one.
            TapButton(Folder + "\\");
            Assert.Equal("\\" + Folder, Ui.Invoke(() => Model.I.Folders.CurrentPath));
            EnterFolder("Sub");
            // ".." goes up one level from Sub to the test folder.
            TapButton("..");
            Assert.Equal(Folder + "\\", Header("piFolder"));
            // Back goes up a folder while there is one to go up; at root, a further Back closes
            // the app.
            Settle(Touch.Back);
            Assert.Equal("\\", Header("piFolder"));
            Assert.False(Ui.IsAppClosed);
            Settle(Touch.Back);
            Assert.True(Ui.IsAppClosed);
        }

        [Fact]
        public void A3_folder_actions_create_copy_paste_rename_favorite_delete_and_properties()
        {
            MakeFiles("Sub\\");
            Start();
            EnterFolder(Folder);
            Panel(1);
            Action("Create Folder");
            Prompt("NewF");
            Assert.True(Directory.Exists(Disk("NewF")));

            // Tapping NewF selects it, so the actions menu works on it. Copy Folder, then Paste
            // inside Sub, puts a copy at Sub/NewF.
            TapFolder("NewF");
            Action("Copy Folder");
            EnterFolder("Sub");
            Action("Paste");
            Assert.True(Directory.Exists(Disk("Sub/NewF")));
            // ".." returns to the test folder so the rename acts there.
            TapButton("..");

            TapFolder("NewF");
            Action("Rename Folder");
            Prompt("NewG");
            Assert.True(Directory.Exists(Disk("NewG")));
            Assert.False(Directory.Exists(Disk("NewF")));

            TapFolder("Sub");
            Action("Add to favorites");
            Prompt("fav " + Folder);
            Assert.Contains("fav " + Folder, Ui.Invoke(() => Model.I.Favorites.Items.Select(i => i.Title).ToList()));

            Action("Properties");
            // Properties navigates to pgProperties; a folder picked on the folder panel shows as
            // "Directory: " and its name.
            Assert.IsType<wPhoExplorer.View.pgProperties>(Ui.Page);
            Assert.Equal("Directory: Sub", Text("txFile"));
            // Going back to MainPage lets the delete below act on the folder panel again.
            Settle(Touch.Back);

            TapFolder("NewG");
            Action("Delete Folder");
            Assert.False(Directory.Exists(Disk("NewG")));
            Assert.Equal(new[] { "Sub" }, Items("lbDirs"));
        }

        [Fact]
        public void A4_file_actions_open_copy_cut_paste_rename_delete_and_properties()
        {
            MakeFiles("a.txt", "b.txt", "Sub\\");
            Start();
            EnterFolder(Folder);
            Panel(2);
            Pick("lstFiles", "a.txt");
            // Opening happens three ways: the menu's Open, the button inside the first item, and a
            // double tap on b.txt. Told records each as "Open" plus the full phone path.
            Action("Open");
            var item = Touch.ItemElement(Find<ListBox>("lstFiles"), 0);
            Settle(() => Touch.Tap(Ui.Invoke(() => Ui.Descendants(item).OfType<Button>().First())));
            DoubleTapItem("lstFiles", "b.txt");
            Assert.Equal(new[] { "a.txt", "a.txt", "b.txt" }.Select(f => "Open \\" + Folder + "\\" + f), Told);

            Pick("lstFiles", "a.txt");
            Action("Copy");
            // Picking the folder Sub as the paste target puts the copy inside it. Cut then Paste
            // moves b.txt, so it no longer exists in the test folder.
            Pick("lstFiles", "Sub");
            Action("Paste");
            Pick("lstFiles", "b.txt");
            Action("Cut");
            Pick("lstFiles", "Sub");
            Action("Paste");
            Assert.True(File.Exists(Disk("Sub/a.txt")) && File.Exists(Disk("Sub/b.txt")) && !File.Exists(Disk("b.txt")));

            Pick("lstFiles", "a.txt");
            Action("Rename");
            Prompt("c.txt");
            Assert.Equal(new[] { "c.txt", "Sub" }, Items("lstFiles"));
            Pick("lstFiles", "c.txt");
            Action("Delete");
            Assert.False(File.Exists(Disk("c.txt")));

            Pick("lstFiles", "Sub");
            Action("Properties");
            // Picked from the files list, Sub shows as "File: Sub", unlike A3's "Directory: Sub"
            // from the folder panel.
            Assert.Equal("File: Sub", Text("txFile"));
        }

        [Fact]
        public void A5_favorites_are_kept_across_starts_switch_to_their_files_show_the_path_and_are_removed()
        {
            MakeFiles("Fav\\in.txt");
            Start();
            EnterFolder(Folder);
            Panel(1);
            TapFolder("Fav");
            Action("Add to favorites");
            Prompt("my " + Folder);
            // Adding a favorite writes it to Favorites.xml in app storage straight away.
            Assert.Contains("my " + Folder, Storage.I.GetTextFromFile("Favorites.xml"));

            // Both in-memory lists are cleared before Start, so the single favorite found
            // afterwards must have been reloaded from Favorites.xml.
            Ui.Invoke(() => { Model.I.Favorites.Items.Clear(); Model.I.Favorites.RawItems.Clear(); });
            Start();
            Assert.Single(Ui.Invoke(() => Model.I.Favorites.Items.Where(f => f.Title == "my " + Folder).ToList()));
            Panel(0);
            // Double-tapping a favorite switches to the files panel (index 2) and lists that
            // folder's files.
            DoubleTapItem("lstFavorites", "Fav");
            Assert.Equal(2, Ui.Invoke(() => Model.I.SelectedPanoramaIndex));
            Assert.Equal(new[] { "in.txt" }, Items("lstFiles"));

            Panel(0);
            Pick("lstFavorites", "Fav");
            Action("Show full path");
            // Show full path reports the favorite's phone path in a message box.
            Assert.Equal(new[] { "\\" + Folder + "\\Fav" }, Messages());
            Action("Remove favorite");
            Assert.DoesNotContain("Fav", Items("lstFavorites"));
            // Removing the favorite also takes it out of Favorites.xml.
            Assert.DoesNotContain("my " + Folder, Storage.I.GetTextFromFile("Favorites.xml"));
        }

        [Fact]
        public void A6_installed_apps_launch_show_their_folders_and_uninstall()
        {
            var id = Guid.NewGuid();
            string title = "Notes " + Folder;
            InstallApp(id, title, true);
            Start();
            Panel(3);
            Pick("lstInstalled", title);
            Action("Launch");
            Assert.Equal("Launch " + title + " app://" + id.ToString("D").ToUpperInvariant() + "/_default", Told.Single());

            Action("Show App Data");
            Assert.Equal(new[] { "note.txt" }, Items("lstFiles"));
            // Show App Data lists the app's isolated store and switches to the folder panel (index
            // 1).
            Assert.Equal(1, Ui.Invoke(() => Model.I.SelectedPanoramaIndex));
            Panel(3);
            Action("Show Install folder");
            Assert.Equal(new[] { "WMAppManifest.xml" }, Items("lstFiles"));

            Panel(0);
            Panel(3);
            Action("Uninstall");
            Assert.DoesNotContain(title, Items("lstInstalled"));
            // Uninstall deletes the install folder on disk as well as removing the list entry.
            Assert.False(Directory.Exists(Device.MapPath("\\Applications\\Install\\" + id)));
        }

        [Fact]
        public void A7_the_filter_applies_to_the_files_list_and_shows_in_the_files_header()
        {
            MakeFiles("a.txt", "b.log", "c.txt");
            Start();
            EnterFolder(Folder);
            Menu("filter");
            // Typing ".txt" followed by a newline applies the filter, and the files header then
            // names it.
            Settle(() => Touch.Type(Find<TextBox>("txFilter"), ".txt\n"));
            Assert.Equal(new[] { "a.txt", "c.txt" }, Items("lstFiles"));
            Assert.Equal("Files (filter '.txt')", Header("piFiles"));

            Menu("filter");
            // Emptying the box and pressing Enter clears the filter and brings back the plain
            // "Files" header.
            Settle(() => Touch.SetText(Find<TextBox>("txFilter"), ""));
            Settle(() => Touch.Key(Key.Enter));
            Assert.Equal(new[] { "a.txt", "b.log", "c.txt" }, Items("lstFiles"));
            Assert.Equal("Files", Header("piFiles"));
        }

        [Fact]
        public void A8_the_properties_page_shows_the_file_and_writes_a_ticked_attribute()
        {
            MakeFiles("p.txt");
            Start();
            EnterFolder(Folder);
            Panel(2);
            Pick("lstFiles", "p.txt");
            Action("Properties");
            Assert.Equal("File: p.txt", Text("txFile"));
            // MakeFiles wrote "text p.txt", which is 10 characters and so 10 bytes, giving "Size:
            // 10 Bytes".
            Assert.Equal("Size: 10 Bytes", Text("txSize"));
            Assert.StartsWith("Created: ", Text("txCreated"));

            var hidden = Find<CheckBox>("cxHidden");
            // Ticking Hidden writes the attribute to the file on disk. It is read back through the
            // native GetFileAttributes call on the phone path.
            Settle(() => Touch.Tap(hidden));
            var data = new WIN32_FILE_ATTRIBUTE_DATA();
            wxNativeCOM.FileX.GetFileAttributes("\\" + Folder + "\\p.txt", GET_FILEEX_INFO_LEVELS.GetFileExInfoStandard, ref data);
            Assert.True((data.dwFileAttributes & FileAttributes.Hidden) == FileAttributes.Hidden);
            Assert.True(Ui.Invoke(() => hidden.IsChecked) == true);
            // Ticking Normal unticks Hidden.
            Settle(() => Touch.Tap(Find<CheckBox>("cxNormal")));
            Assert.False(Ui.Invoke(() => hidden.IsChecked) == true);
        }

        [Fact]
        public void A9_storage_info_shows_free_and_total_space()
        {
            Start();
            Menu("storage info");
            // Storage info shows exactly one message box, holding both free and total space.
            var text = Messages().Single();
            Assert.Contains("Free", text);
            Assert.Contains("Total", text);
        }

        [Fact]
        public void A10_phone_settings_manager_and_status_launch_or_offer_the_store()
        {
            // Only an app with this product id is installed, so the status item can launch while
            // the manager item reports that it is not installed.
            InstallApp(new Guid("ba2c82b0-b22d-49fb-9e35-ff6909d91161"), "Status", false);
            Start();
            Menu("phone settings");
            Menu("status");
            // Phone settings and status each record one Launch, giving two.
            Assert.Equal(2, Told.Count(t => t.StartsWith("Launch ")));

            // Answering OK to the download question makes the app open the browser, which is the
            // last entry in Told.
            Ui.MessageBoxAnswerer = m => MessageBoxResult.OK;
            Menu("manager");
            Assert.Equal("Application is not installed. Would you download from renleRia ?", Messages().Single());
            Assert.Equal("Browser opens http://apps.example/store/wp", Told.Last());
        }

        [Fact]
        public void A11_restart_device_asks_then_reboots()
        {
            Start();
            // Answering Cancel leaves Told empty; only an OK answer leads to "Reboot".
            Ui.MessageBoxAnswerer = m => MessageBoxResult.Cancel;
            Menu("restart device");
            Assert.Empty(Told);
            Ui.MessageBoxAnswerer = m => MessageBoxResult.OK;
            Menu("restart device");
            Assert.Equal("Reboot", Told.Single());
        }

        [Fact]
        public void A12_about_from_both_menu_items_shows_title_version_thanks_and_sends_or_donates()
        {
            Start();
            // The app bar has two about items, one lower-case and one localized; both match when
            // compared in lower case.
            Assert.Equal(new[] { "about", wAppResources.About }, Touch.AppBarItems().Select(i => i.Text).Where(t => t.ToLower() == "about"));
            Panel(2);
            Menu("about");
            Assert.IsType<dradaRex.pgAbout>(Ui.Page);
            // wLayoutGrid's theme template shows its Title and TitleInfo (the manifest's description) above the content.
            var shown = Ui.Invoke(() => Ui.Descendants(Ui.Page).OfType<TextBlock>().Select(t => t.Text).Take(2).ToList());
            Assert.Equal(new[] { wAppResources.About, "Browse the folders and files of the phone, keep favorite folders and look at the installed apps." }, shown);
            Assert.StartsWith(wAppResources.Version + ": ", Text("txVersion"));
            Assert.StartsWith("Thanks", Text("txThanks"));
            Settle(() => Touch.Tap(Find<UIElement>("btSend")));
            Settle(() => Touch.Tap(Find<UIElement>("btDonate")));
            // Send, then donate, record an email draft and a browser opening, in that order.
            Assert.StartsWith("Email draft", Told[0]);
            Assert.StartsWith("Browser opens", Told[1]);
            Settle(Touch.Back);
            Assert.IsType<MainPage>(Ui.Page);
            // After Back, the settings file holds page index 2, the files panel about was opened
            // from.
            Assert.Contains("<SelectedPageIndex>2</SelectedPageIndex>", Storage.I.GetTextFromFile("wLogSettings.xml"));

            // The localized about item opens the same library page.
            Menu(wAppResources.About);
            Assert.IsType<dradaRex.pgAbout>(Ui.Page);

            // The app's own about page sends to a plain address.
            Settle(() => Ui.Invoke(() => Ui.Frame.Navigate(new Uri("/View/pgAbout.xaml", UriKind.Relative))));
            Settle(() => Touch.Tap(Find<UIElement>("btSend")));
            Assert.StartsWith("Email draft: To feedback@example.com,", Told.Last());
        }

        [Fact]
        public void A13_refresh_shows_folders_and_files_made_since()
        {
            MakeFiles("old.txt");
            Start();
            EnterFolder(Folder);
            // Files made after the folder was entered stay hidden until refresh, so the folder
            // list is still empty.
            MakeFiles("New\\", "new.txt");
            Assert.Empty(Items("lbDirs"));
            Menu("refresh");
            Assert.Equal(new[] { "New" }, Items("lbDirs"));
            // After refresh, the files list shows the new folder and both files.
            Assert.Equal(new[] { "New", "new.txt", "old.txt" }, Items("lstFiles"));
        }
    }
}
