/*
 * Typed wrapper over the application's IsolatedStorageSettings dictionary. StoreSetting adds or
 * overwrites a key in memory, TryGetSetting reads it back with a cast, and Save persists the
 * dictionary. When the dictionary is null, each method does nothing or reports the key as not
 * found.
 */
using System;
using System.IO.IsolatedStorage;

namespace dorriVan
{
    public static class wSettings
    {
        public static void StoreSetting(string settingName, string value)
        {
            StoreSetting<string>(settingName, value);
        }

        public static void StoreSetting<TValue>(string settingName, TValue value)
        {
            if (Settings == null)
            {
                return;
            }

            if (Settings.Contains(settingName) == false)
            {
                Settings.Add(settingName, value);
            }
            else
            {
                // The value is overwritten even if its type differs from the stored one.
                Settings[settingName] = value;
            }
        }

        public static bool TryGetSetting<TValue>(string settingName, out TValue value)
        {
            if (Settings == null)
            {
                value = default(TValue);
                return false;
            }
            if (Settings.Contains(settingName))
            {
                // The unboxing cast needs the exact stored type. A value stored as int and read as
                // long throws InvalidCastException rather than returning false.
                value = (TValue)Settings[settingName];
                return true;
            }
            else
            {
                value = default(TValue);
                return false;
            }
        }

        public static void Save()
        {
            if (Settings == null)
                return;
            Settings.Save();
        }

        /// <summary>
        /// The same dictionary is shared with every other user of ApplicationSettings in the app.
        /// </summary>
        private static IsolatedStorageSettings Settings = IsolatedStorageSettings.ApplicationSettings;
    }
}
