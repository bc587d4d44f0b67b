/*
 * Base for settings objects stored as XML in app storage. The file name chosen at construction is
 * opened through Storage.I, and BaseSerializable.Save writes the public properties there.
 */
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Xml.Serialization;

namespace dorriVan
{
    public class wAppSettings : BaseSerializable
    {
        // Methods

        static wAppSettings()
        {
        }

        public wAppSettings(String fileName = "wAppSettings.xml")
        {
            this.FileName = fileName;
        }

        // Properties
        [XmlIgnore]
        public Storage stg
        {
            get
            {
                return Storage.I;
            }
        }

        /// <summary>
        /// FileName is not serialized, so a deserialized instance must be given its file name
        /// again, as wLogSettings.Create does.
        /// </summary>
        [XmlIgnore]
        public String FileName { get; protected set; }

        public override Stream GetDataStream(FileMode fileMode, FileAccess fileAccess)
        {
            try
            {
                return stg.GetFileStream(FileName, fileMode, fileAccess);
            }
            catch (Exception ex)
            {
                // Returning null after logging makes Save skip the write instead of throwing.
                wLogger.I.Exception = ex;
                return null;
            }
        }
    }
}
