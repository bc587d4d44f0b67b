/*
 * Base class for observable types, which call OnPropertyChanged with the changed property's name.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Xml.Serialization;

namespace dorriVan
{
    // Hilfsklasse zum Umsetzen von INotifyPropertyChanged
    public class NotifyPropertyChanged : INotifyPropertyChanged

    {
 
        protected void OnPropertyChanged(string name)
        {
            // Copying the handler to a local first means a subscriber removed after the null check
            // cannot cause a null call.
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;

    }
}
