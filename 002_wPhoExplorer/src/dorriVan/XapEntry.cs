using System;

namespace dorriVan
{
    public class XapEntry : ActionEntry
    {
        private bool installed;

        public XapEntry()
        {
            installed = false;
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
        /// ProductID of the app in the app registry: the entry's GUID, which the registry is given.
        /// </summary>
        public Guid Guid
        {
            get
            {
                Guid g;
                return Guid.TryParse(GUID, out g) ? g : Guid.Empty;
            }
            set
            {
                GUID = value.ToString();
                OnPropertyChanged("Guid");
            }
        }
    }
}
