/*
 * Display settings for the logger, kept in an XML file. Create loads the file when it exists;
 * otherwise it builds defaults and saves them at once. Only SelectedPageIndex raises a change
 * notification.
 */
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Xml.Serialization;

namespace dorriVan
{
    public class wLogSettings : wAppSettings
    {
        // Fields

        private int selPageIndex;

        // Methods

        public static wLogSettings Create(String fileName)
        {
            try
            {
                wLogSettings result;

                if (Storage.I.FileExist(fileName))
                {
                    // An empty file deserializes to null, so assigning FileName throws and the
                    // catch below returns defaults.
                    using (Stream fileStream = Storage.I.GetFileStream(fileName))
                    {
                        result = DeserializeFromXML(typeof(wLogSettings), fileStream) as wLogSettings;
                        result.FileName = fileName;
                    }
                }
                else
                {
                    result = new wLogSettings { FileName = fileName };
                    result.Save();
                }
                return result;
            }
            catch (Exception ex)
            {
                // At the logger's first use its singleton isn't set yet; an unreadable file gives the defaults.
                if (wLogger.I != null) wLogger.I.Exception = ex;
                return new wLogSettings { FileName = fileName };
            }
        }

        /// <summary>
        /// XmlSerializer needs this public parameterless constructor. It runs before stored values
        /// are applied, so these values are the defaults for elements missing from the file, and
        /// Create replaces the file name.
        /// </summary>
        public wLogSettings()
            : base("wLogSettings.xml")
        {
            this.UseSystemColors = false;
            this.UseSystemColorsTile = true;
            this.SelectedPageIndex = 0;
        }

        // Properties

        public bool UseSystemColors { get; set; }
        public bool UseSystemColorsTile { get; set; }
        public int SelectedPageIndex
        {
            get
            {
                return selPageIndex;
            }
            set
            {
                if (selPageIndex != value)
                {
                    selPageIndex = value;
                    OnPropertyChanged("SelectedPageIndex");
                }
            }
        }

    }
}
