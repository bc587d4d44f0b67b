/*
 * Checks the library's pages in a real frame. A master model opens DetailPage for a mode, and the
 * detail page inserts with a duplicate check. The items dialog edits, adds and selects; the main
 * page moves its panorama and builds its app bar; the photo viewer keeps and drops a temporary
 * copy of its image. Pages are reached by navigating to their URI, so the frame makes them, which
 * is why DetailPage takes its model from a static field that Model sets first. Shown waits for the
 * page and for the UI to go idle before a test reads it.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using dorriVan;
using dorriVan.Models;
using Localization;
using Microsoft.Phone.Controls;
using WindowsPhone.Host;
using Xunit;
using Touch = WindowsPhone.Host.Touch;

namespace Tests.Library
{
    /// <summary>An item whose identity is its title, so a second "a" is a duplicate.</summary>
    public class Named : BaseEntry
    {
        /// <summary>
        /// A null title hashes as the empty string.
        /// </summary>
        public override int GetHashCode() { return (Title ?? "").GetHashCode(); }
    }

    public class DetailPage : wPageDetailDialog
    {
        /// <summary>
        /// This is set before navigation, because the frame builds the page with the parameterless
        /// constructor and nothing can be passed to it.
        /// </summary>
        public static IBaseEntryModel Model;
        public DetailPage() { DataModel = Model; }
    }

    public class MainLikePage : wPageMain
    {
        /// <summary>
        /// Loads the XAML into this instance, so the named parts found later, such as pan, exist.
        /// </summary>
        public MainLikePage() { Application.LoadComponent(this, new Uri("/tests;component/Library/MainLikePage.xaml", UriKind.Relative)); }
    }

    [Collection("phone")]
    public class PageTests
    {
        /// <summary>
        /// The detail page's path as handed to the master model, without the .xaml extension.
        /// </summary>
        const string Detail = "tests;component/Library/DetailPage";

        /// <summary>
        /// Makes sure a frame shows a page, builds a model in a new folder, fills it with the
        /// titles, and publishes it to DetailPage.
        /// </summary>
        static MasterDetailModel<Named> Model(params string[] titles)
        {
            Phone.Frame();
            var m = new MasterDetailModel<Named>(Phone.NewFolder(), Detail);
            foreach (var t in titles) m.Add(new Named { Title = t });
            DetailPage.Model = m;
            return m;
        }

        /// <summary>
        /// Waits, up to Until's default of ten seconds, for the current page to be a T that also
        /// passes the extra check, then for the UI to go idle. The cast goes through object because
        /// Ui.Page has no direct conversion to T.
        /// </summary>
        static T Shown<T>(Func<T, bool> also = null) where T : class
        {
            Assert.True(Phone.Until(() => { var p = Ui.Page as T; return p != null && (also == null || also(p)); }));
            Ui.WaitIdle();
            return (T)(object)Ui.Page;
        }

        [Fact]
        public void The_master_opens_its_detail_page_with_the_mode_on_the_selected_item()
        {
            var m = Model("a", "b");
            // The second item is selected, so Edit must open on it and not on the first.
            m.Select(m.Items[1]);
            m.ShowDialog(enDetailDialog.Edit);

            var page = Shown<DetailPage>();
            // The mode travels in the query string as the enum's name.
            Assert.Equal("Edit", page.NavigationContext.QueryString["mode"]);
            Assert.Same(m.Items[1], Ui.Invoke(() => page.DataContext));
        }

        [Fact]
        public void Done_on_an_insert_rejects_a_duplicate_then_adds_and_saves()
        {
            var m = Model("a");
            m.ShowDialog(enDetailDialog.Insert);
            var page = Shown<DetailPage>(p => p.NavigationContext.QueryString["mode"] == "Insert");
            var item = (Named)Ui.Invoke(() => page.DataContext);
            // Earlier message boxes are cleared so that Single below sees only this one.
            Ui.ClearMessageBoxes();

            Ui.Invoke(() => item.Title = "a");
            // A title already in the model is refused with a message, and the page stays.
            Touch.ClickAppBar(wAppResources.Done);
            Assert.Equal("Duplicate item.", Ui.MessageBoxes.Single().Text);
            Assert.Same(page, Ui.Page);

            Ui.Invoke(() => item.Title = "b");
            Touch.ClickAppBar(wAppResources.Done);
            // The new title is added after the existing one and written to the model's file, and
            // the page then goes back.
            Assert.Equal(new[] { "a", "b" }, m.Items.Select(i => i.Title));
            Assert.Contains("<Title>b</Title>", Storage.I.GetTextFromFile(m.FileName));
            Assert.True(Phone.Until(() => Ui.Page != page));
        }

        [Fact]
        public void The_items_dialog_edits_on_double_tap_adds_or_cancels_and_selects()
        {
            var m = Model("a", "b");
            bool selected = false;
            // This callback sets selected once Select is clicked.
            pgItemsDialog.Show(m, "Pick", (s, e) => selected = true);
            var dialog = Shown<pgItemsDialog>(p => p.DataContext == m);
            var list = Ui.Find<MUI_ListBox>("lstItems");

            // A double tap opens the detail page in edit mode on that row's item.
            Touch.DoubleTapItem(list, 1);
            var edit = Shown<DetailPage>();
            Assert.Same(m.Items[1], Ui.Invoke(() => edit.DataContext));
            Touch.Back();

            // Add opens an Insert page different from the edit one; Cancel returns to the same
            // dialog with the count unchanged.
            Touch.ClickAppBar(wAppResources.Add);
            Assert.Equal("Insert", Shown<DetailPage>(p => p != edit).NavigationContext.QueryString["mode"]);
            Touch.ClickAppBar(wAppResources.Cancel);
            Assert.Same(dialog, Shown<pgItemsDialog>());
            Assert.Equal(2, m.Items.Count);

            // Picking row 0 and then Select leaves the dialog, runs the callback and makes item 0
            // the model's selection.
            Touch.Pick(list, 0);
            Touch.ClickAppBar(wAppResources.Select);
            Assert.True(Phone.Until(() => Ui.Page != dialog));
            Assert.True(selected);
            Assert.Same(m.Items[0], m.SelectedItem);
        }

        [Fact]
        public void The_main_page_moves_its_panorama_and_its_About_item_opens_the_About_page()
        {
            Phone.Frame();
            Ui.Invoke(() => Ui.Frame.Navigate(new Uri("/tests;component/Library/MainLikePage.xaml", UriKind.Relative)));
            var page = Shown<MainLikePage>();
            var pan = Ui.Find<Panorama>("pan");

            // Setting SelectedPanoramaIndex directly moves DefaultItem to that item.
            Ui.Invoke(() => page.SelectedPanoramaIndex = 2);
            Assert.Same(pan.Items[2], Ui.Invoke(() => pan.DefaultItem));
            // SetSelectedPanoramaIndex changes the index later and leaves DefaultItem where it
            // was. After a repeat call and a settle, a direct set to 0 still moves DefaultItem.
            page.SetSelectedPanoramaIndex(1);
            Assert.True(Phone.Until(() => Ui.Invoke(() => page.SelectedPanoramaIndex) == 1));
            Assert.Same(pan.Items[2], Ui.Invoke(() => pan.DefaultItem));
            page.SetSelectedPanoramaIndex(1);
            Ui.Settle();
            Ui.Invoke(() => page.SelectedPanoramaIndex = 0);
            Assert.Same(pan.Items[0], Ui.Invoke(() => pan.DefaultItem));

            // The button added with true is placed first, ahead of the one added earlier.
            Ui.Invoke(() => { page.AddAppBarIconButton("b", delegate { }, "/b.png"); page.AddAppBarIconButton("a", delegate { }, "/a.png", true); });
            Assert.Equal(new[] { "a", "b" }, Touch.AppBarItems().Take(2).Select(i => i.Text));

            // About is shown under the text Info; choosing it opens the About page, whose title
            // and version line are then read.
            Ui.Invoke(() => page.SetAppBarMenuItems(wAppResources.About, "Info"));
            Touch.ClickAppBar("Info");
            Shown<dradaRex.pgAbout>();
            Assert.Equal(wAppResources.About, Ui.Find<wLayoutGrid>("LayoutGrid").Title);
            Assert.StartsWith(wAppResources.Version + ": ", Ui.Find<TextBlock>("txVersion").Text);
            Touch.Back();
            // Coming back does not add the menu item a second time.
            Assert.Single(Touch.AppBarItems(), i => i.Text == "Info");
        }

        [Fact]
        public void The_photo_viewer_shows_a_copy_of_the_image_and_drops_it_when_left()
        {
            Phone.Frame();
            // The viewer copies the three bytes to a file in the store, and its WebBrowser gets a
            // source.
            dradaRex.Controls.pgPhotoViewer.Show(new MemoryStream(new byte[] { 1, 2, 3 }));
            Shown<dradaRex.Controls.pgPhotoViewer>();
            Assert.Equal(3, Storage.I.GetFileSize("wPhotoVierTmp.jpg"));
            Assert.True(Phone.Until(() => Ui.Invoke(() => Ui.Find<WebBrowser>("webBrowser").Source) != null));
            // Going forward to another page keeps the file. Returning to the viewer and then going
            // back from it deletes the file.
            Ui.Invoke(() => Ui.Frame.Navigate(new Uri("/tests;component/Library/MainLikePage.xaml", UriKind.Relative)));
            Ui.WaitIdle();
            Touch.Back();
            Shown<dradaRex.Controls.pgPhotoViewer>();
            Assert.True(Storage.I.FileExist("wPhotoVierTmp.jpg"));
            Touch.Back();
            Assert.False(Storage.I.FileExist("wPhotoVierTmp.jpg"));
        }
    }
}
