/*
 * Common observable data for list entries: a generated GUID, title, description, note, image URL
 * and image, with a visibility flag that tracks whether an image exists. Setters raise
 * property-change notifications so bound views refresh, and ImageUrl and Image keep
 * ImageVisibility in step. ToString shows the title, and the hash code comes from the GUID. Assign
 * copies public properties from another entry by reflection.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Xml.Serialization;
using System.Reflection;


namespace dorriVan
{
    #region interface BaseEntry
    public class BaseEntry : NotifyPropertyChanged, IBaseEntry
    {
        private string guid;
        private string description;
        private string note;
        private string title;
        private Visibility imgVisibility;
        private string imageUrl;
    
        private BitmapImage image;

        public BaseEntry()
        {
            // Every new entry gets a fresh GUID string; the public setter can overwrite it later.
            this.guid = Guid.NewGuid().ToString();
            this.title = "";
            this.note = "";
            this.description = "";
            this.imageUrl = "";
            this.imgVisibility = Visibility.Collapsed;
        }


        public string GUID
        {
            get
            {
                return guid;
            }
            // No notification is raised. The new value changes GetHashCode, so re-key nothing
            // while it sits in a hashed collection.
            set
            {
                guid = value;
            }
        }

        public override string ToString()
        {
            return this.Title;
        }

        public override int GetHashCode()
        {
            return this.GUID.GetHashCode();
        }

        public virtual string InfoLine
        {
            get { return Note; }
        }



        public virtual string Description
        {
            get
            {
                return description;
            }
            // Description and Note notify on every set, even when the value is unchanged.
            // ActionEntry.RefreshLines overwrites both.
            set
            {
                description = value;
                OnPropertyChanged("Description");
            }
        }
        public virtual string Note
        {
            get
            {
                return note;
            }
            set
            {
                note = value;
                OnPropertyChanged("Note");
            }
        }
        public virtual string Title
        {
            get
            {
                return title;
            }
            set
            {
                title = value;
                OnPropertyChanged("Title");
            }
        }



        [XmlIgnore]
        public Visibility ImageVisibility
        {
            get
            {
                return imgVisibility;
            }
            set
            {
                if (imgVisibility != value)
                {
                    imgVisibility = value;
                    OnPropertyChanged("ImageVisibility");
                }

            }
        }



        public virtual string ImageUrl
        {
            get
            {
                return imageUrl;
            }
            set
            {
                // Acts only on a real change. A non-empty URL makes the image visible and
                // re-announces Image so bindings rebuild it. An empty or null URL collapses it.
                if (imageUrl != value)
                {
                    imageUrl = value;
                    if (!String.IsNullOrEmpty(imageUrl))
                    {
                        ImageVisibility = Visibility.Visible;
                        OnPropertyChanged("Image"); // Öffentliche Bind Property ändern
                    }
                    else
                    {
                        ImageVisibility = Visibility.Collapsed;
                    }

                    OnPropertyChanged("ImageUrl");

                }
            }
        }


        [XmlIgnore]
        public object Tag
        {
            get;
            set;
        }

        public void Assign(BaseEntry item)
        {

            // Copies every readable and writable public property of item's runtime type, GUID and
            // IsSelected included. Unlike ActionEntry.Assign, it has no exception handling.
            PropertyInfo[] pinfo = item.GetType().GetProperties();
            foreach (PropertyInfo pi in pinfo)
            {
                if (pi.CanRead && pi.CanWrite)
                {
                    object value = pi.GetValue(item, null);
                    pi.SetValue(this, value, null);
                }
            }

        }

        [XmlIgnore]
        public bool IsSelected
        {
            get;
            set;
        }

        [XmlIgnore]
        public BitmapImage Image
        {
            get
            {
                try
                {

                    // An explicitly set image wins. Otherwise a new BitmapImage is built from
                    // imageUrl on each read and is not stored in the field.
                    if (image != null) return image;
                    if (!String.IsNullOrEmpty(imageUrl))
                    {
                        BitmapImage bitmap = new BitmapImage();
                        BitmapImageExtensions.SetSource(bitmap, imageUrl);
                        return bitmap;
                    }
                    return null;
                }
                catch (Exception ex)
                {
                    wLogger.I.Exception = ex;
                    return null;
                }
            }

            set
            {
                try
                {
                    if (image != value)
                    {
                        image = value;
                        // Visibility follows the assigned image: null collapses it, and any bitmap
                        // shows it.
                        ImageVisibility = (image == null) ? Visibility.Collapsed : Visibility.Visible;
                        OnPropertyChanged("Image");
                    }
                }
                catch (Exception ex)
                {
                    wLogger.I.Exception = ex;
                }

            }
        }

    }
    #endregion Interface
}
