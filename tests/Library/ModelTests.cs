/*
 * Exercises the entry models. ActionPopupStorage keeps BaseEntry items, rejects duplicates, edits
 * the selected item through a clone, and saves and loads an XML file in the store.
 * ActionEntryModel loads in the background and raises DataLoaded. ActionPopupModel opens a popup
 * menu for an item and runs the action picked. Two small subclasses override Read and the menu
 * hooks: one makes a load fail once, and the other records which items an action got.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Controls;
using dorriVan;
using WindowsPhone.Host;
using Xunit;

namespace Tests.Library
{
    [Collection("phone")]
    public class ModelTests
    {
        [Fact]
        public void Items_are_added_edited_removed_saved_as_XML_and_loaded_back()
        {
            string name = Phone.NewFolder();
            var m = new ActionPopupStorage<BaseEntry>(name);
            var a = new BaseEntry { Title = "a" };
            var b = new BaseEntry { Title = "b" };
            Assert.True(m.Add(a));
            Assert.True(m.Add(b));
            // Adding the same entry again returns false and leaves the items unchanged.
            Assert.False(m.Add(a));
            m.Select(a);
            // Edits go to a clone of the selected item and come back through SetSelected, which
            // returns true when it takes them.
            var copy = m.GetSelectedClone();
            copy.Title = "a2";
            Assert.True(m.SetSelected(copy));
            Assert.True(m.Remove(b));
            // Removing an item already gone returns false.
            Assert.False(m.Remove(b));
            m.Save();
            // The file is the name given to the constructor plus ".xml".
            Assert.Contains("<Title>a2</Title>", Storage.I.GetTextFromFile(name + ".xml"));

            var again = new ActionPopupStorage<BaseEntry>(name);
            again.Load(true);
            Assert.True(Phone.Until(() => again.DataState == enDataState.Loaded));
            // The loaded item keeps its GUID, so its identity survives the save.
            Assert.Equal(a.GUID, again.Items.Single().GUID);
            Assert.Equal("a2", again.Items.Single().Title);

            again.Add(new Named { Title = "b" });   // a type the serializer of BaseEntry items doesn't take
            again.Save();
            string xml = Storage.I.GetTextFromFile(name + ".xml");
            // The save with an item it cannot write still leaves the earlier content and a closed
            // root element.
            Assert.Contains("<Title>a2</Title>", xml);
            Assert.EndsWith("</ArrayOfBaseEntry>", xml);
        }

        [Fact]
        public void A_load_in_the_background_raises_DataLoaded_and_a_reload_keeps_one_copy()
        {
            string name = Phone.NewFolder();
            var m = new ActionPopupStorage<BaseEntry>(name);
            m.Add(new BaseEntry { Title = "x" });
            m.Save();
            var again = new ActionPopupStorage<BaseEntry>(name);
            int loaded = 0;
            again.DataLoaded += (s, e) => Interlocked.Increment(ref loaded);
            again.Load();
            Assert.True(Phone.Until(() => loaded == 1));
            // A second load raises DataLoaded again but leaves a single item, not a second copy.
            again.Load();
            Assert.True(Phone.Until(() => loaded == 2));
            Assert.Single(again.Items);

            var failing = new Failing();
            // The first Load meets the exception thrown in Read; the second reads normally, and
            // DataState ends as Loaded.
            failing.Load(true);
            failing.Load(true);
            Assert.Equal(enDataState.Loaded, failing.DataState);
        }

        class Failing : ActionEntryModel<BaseEntry>
        {
            bool failed;
            /// <summary>
            /// Throws only on the first call, then defers to the base reader.
            /// </summary>
            protected override void Read(ref IList<BaseEntry> items, Action asyncReadResult)
            {
                if (!failed) { failed = true; throw new InvalidOperationException("unreadable"); }
                base.Read(ref items, asyncReadResult);
            }
        }

        class Menu : ActionPopupModel<BaseEntry>
        {
            public IList Acted;
            /// <summary>
            /// Appends a Go entry mapped to Edit after the base menu, and passes on false when the
            /// base declines to build one.
            /// </summary>
            protected override bool InitPopupMenu(IList items, bool needSelected = true)
            {
                if (!base.InitPopupMenu(items, needSelected)) return false;
                PopupMenuItems.Add(new PopupMenuItem { Text = "Go", Action = enDetailDialog.Edit });
                return true;
            }
            /// <summary>
            /// Records the list the action was given and reports success.
            /// </summary>
            protected override bool PerformAction(Enum enAction, BaseEntry selectedItem, IList items)
            {
                Acted = items;
                return true;
            }
        }

        [Fact]
        public void A_click_on_an_item_opens_its_menu_and_the_action_picked_runs_on_it()
        {
            Phone.Use();
            var m = new Menu();
            var a = new BaseEntry { Title = "a" };
            m.Add(a);
            Enum done = null;
            BaseEntry on = null;
            m.ActionCompleted += (action, item, items, ok) => { if (ok) { on = item; done = action; } };

            // An item click with an empty list opens the menu for item a.
            Ui.Invoke(() => m.ActionExecute(this, a, new List<BaseEntry>()));
            Phone.PickMenu("Go");

            Assert.True(Phone.Until(() => done != null));
            Assert.Equal(enDetailDialog.Edit, done);
            Assert.Same(a, on);
            // An empty list was passed, yet the action got a list holding only item a.
            Assert.Same(a, m.Acted.Cast<BaseEntry>().Single());

            // With nothing selected and no items, ShowPopup opens no PopupMenu.
            m.SelectedItem = null;
            Ui.Invoke(() => m.ShowPopup(new List<BaseEntry>()));
            Assert.Empty(Ui.OpenPopups.Select(p => p.Child).OfType<dradaRex.PopupMenu>());
        }
    }
}
