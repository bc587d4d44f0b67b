/*
 * Reads the App element of the running app's WMAppManifest.xml (a content file of the app) once
 * and keeps its ProductID, Version and Description. A missing or unreadable manifest is logged,
 * gives empty values and is read again on the next use.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Resources;
using System.Xml.Linq;

namespace dorriVan
{
    public class ManifestAppInfo
    {
        #region Fields
        private const string manifestFileName = "WMAppManifest.xml";
        private static ManifestAppInfo info;
        #endregion

        #region constructor
        private ManifestAppInfo()
        {
            ProductId = "";
            Version = "";
            Description = "";
        }
        #endregion

        #region Info
        /// <summary>
        /// The manifest of the running app, read on first use and kept once read.
        /// </summary>
        public static ManifestAppInfo Info
        {
            get
            {
                return info ?? Read();
            }
        }

        private static ManifestAppInfo Read()
        {
            ManifestAppInfo res = new ManifestAppInfo();
            try
            {
                StreamResourceInfo sri = Application.GetResourceStream(new Uri(manifestFileName, UriKind.Relative));
                if (sri != null)
                {
                    using (sri.Stream)
                    {
                        XDocument doc = XDocument.Load(sri.Stream);
                        XElement app = doc.Descendants().FirstOrDefault(e => e.Name.LocalName == "App");
                        if (app != null)
                        {
                            res.ProductId = (string)app.Attribute("ProductID") ?? "";
                            res.Version = (string)app.Attribute("Version") ?? "";
                            res.Description = (string)app.Attribute("Description") ?? "";
                            info = res;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                wLogger.I.Exception = ex;
            }
            return res;
        }
        #endregion

        #region Properties
        public string ProductId { get; private set; }
        public string Version { get; private set; }
        public string Description { get; private set; }
        #endregion
    }
}
