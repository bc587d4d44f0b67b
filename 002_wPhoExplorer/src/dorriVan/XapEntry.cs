using System;

namespace dorriVan
{
    public class XapEntry : ActionEntry
    {
        private bool installed;
        private Guid guid;

        public XapEntry()
        {
            installed = false;
            guid = Guid.Empty;
        }

        /// <summary>
        /// True when the app registry knows the app of this entry.
        /// </summary>
        public bool Installed
        {
            get { return installed; }
            set
            {
                if (installed != value)
                {
                    installed = value;
                    OnPropertyChanged("Installed");
                }
            }
        }

        /// <summary>
        /// ProductID of the app in the app registry.
        /// </summary>
        public Guid Guid
        {
            get { return guid; }
            set
            {
                guid = value;
                OnPropertyChanged("Guid");
            }
        }
    }
}
