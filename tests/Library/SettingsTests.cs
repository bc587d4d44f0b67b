/*
 * Checks that wSettings keeps only the last value stored under a key and reports an unknown key as
 * false with null. It also checks that wLogSettings.Create writes defaults to a new XML file and
 * later reloads values saved to it.
 */
using dorriVan;
using Xunit;

namespace Tests.Library
{
    [Collection("phone")]
    public class SettingsTests
    {
        [Fact]
        public void A_setting_is_stored_replaced_read_and_saved()
        {
            Phone.Use();
            string key = Phone.NewFolder();
            wSettings.StoreSetting(key, "one");
            // The second store replaces the first, so the read below expects "two".
            wSettings.StoreSetting(key, "two");
            wSettings.Save();

            string value;
            Assert.True(wSettings.TryGetSetting(key, out value));
            Assert.Equal("two", value);
            Assert.False(wSettings.TryGetSetting(key + "x", out value));
            Assert.Null(value);
        }

        [Fact]
        public void Log_settings_are_created_with_defaults_then_saved_and_loaded_as_XML()
        {
            string file = Phone.NewFolder() + ".xml";
            var created = wLogSettings.Create(file);
            Assert.True(created.UseSystemColorsTile);
            Assert.Contains("<UseSystemColorsTile>true<", Storage.I.GetTextFromFile(file));

            created.SelectedPageIndex = 2;
            created.Save();
            // Creating again on the same file reads the saved XML instead of writing defaults, so
            // the index set before Save comes back.
            var loaded = wLogSettings.Create(file);
            Assert.Equal(2, loaded.SelectedPageIndex);
            Assert.Equal(file, loaded.FileName);
        }
    }
}
