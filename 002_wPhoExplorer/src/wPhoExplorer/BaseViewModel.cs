/*
 * Provides change notification for data-bound view models. PropertiesViewModel holds ready-made
 * display strings for an item's properties, and each setter raises PropertyChanged under its own
 * name. IsLoaded and IsSaving also notify the computed PropsOpacity and PropsEnabled, which have
 * no setters of their own, and then raise BusyStateChanged. A bound view should set IsLoaded once
 * the strings are filled in, and toggle IsSaving around a save. While either flag shows busy, the
 * panel is dimmed and disabled.
 */
using System;
using System.ComponentModel;
using dorriVan;

namespace wPhoExplorer
{
    public class BaseViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged for the given name and does nothing when no handler is attached.
        /// The name must match the property name exactly, or bindings will not refresh.
        /// </summary>
        public void OnChange(string name)
        {
            if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(name));
        }
    }


    public class PropertiesViewModel : BaseViewModel
    {
        /// <summary>
        /// All fields are preformatted strings, so the view shows them as they are and does no
        /// conversion.
        /// </summary>
        private string _type;
        private string _path;
        private string _fileName;
        private string _lastAccess;
        private string _lastWrite;
        private string _created;
        private string _size;
        private string _consistsOf;

        public PropertiesViewModel()
        {
        }


        /// <summary>
        /// Each setter raises the notification even when the new value equals the old one.
        /// </summary>
        public string Type
        {
            get { return _type; }
            set
            {
                _type = value;
                OnChange("Type");
            }
        }

        public string Path
        {
            get { return _path; }
            set
            {
                _path = value;
                OnChange("Path");
            }
        }

        public string FileName
        {
            get { return _fileName; }
            set
            {
                _fileName = value;
                OnChange("FileName");
            }
        }

        public string LastAccess
        {
            get { return _lastAccess; }
            set
            {
                _lastAccess = value;
                OnChange("LastAccess");
            }
        }

        public string LastWrite
        {
            get { return _lastWrite; }
            set
            {
                _lastWrite = value;
                OnChange("LastWrite");
            }
        }

        public string Created
        {
            get { return _created; }
            set
            {
                _created = value;
                OnChange("Created");
            }
        }

        public string Size
        {
            get { return _size; }
            set
            {
                _size = value;
                OnChange("Size");
            }
        }

        public string ConsistsOf
        {
            get { return _consistsOf; }
            set
            {
                _consistsOf = value;
                OnChange("ConsistsOf");
            }
        }

        /// <summary>
        /// Raised after every set of IsLoaded or IsSaving with empty EventArgs. Listeners read the
        /// two flags themselves to learn the new state.
        /// </summary>
        public event EventHandler BusyStateChanged = null;

        /// <summary>
        /// Setting this also notifies PropsOpacity and PropsEnabled, because both are computed from
        /// it and would otherwise keep showing stale values.
        /// </summary>
        bool _isLoaded = false; public bool IsLoaded
        {
            get { return _isLoaded; }
            set
            {
                _isLoaded = value;
                OnChange("IsLoaded");
                OnChange("PropsOpacity");
                OnChange("PropsEnabled");
                if (BusyStateChanged != null) BusyStateChanged(this, new EventArgs());
            }
        }

        bool _isSaving = false;
        public bool IsSaving
        {
            get { return _isSaving; }
            set
            {
                _isSaving = value;
                OnChange("IsSaving");
                OnChange("PropsOpacity");
                OnChange("PropsEnabled");
                if (BusyStateChanged != null) BusyStateChanged(this, new EventArgs());
            }
        }

        /// <summary>
        /// Worked cases: loaded and not saving gives 1.0; loaded and saving gives 0.5; not loaded
        /// gives 0.5 whatever IsSaving holds.
        /// </summary>
        public double PropsOpacity
        {
            get { return (IsLoaded && !IsSaving) ? 1.0 : 0.5; }
        }

        public bool PropsEnabled
        {
            get { return IsLoaded && !IsSaving; }
        }


    }

}
