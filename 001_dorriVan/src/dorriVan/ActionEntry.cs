/*
 * Holds one entry that action workers operate on. It adds a URL, a file name, a run state and a
 * progress object to the shared base entry. Workers write status text and percentage into
 * EventArgs, and State reads that text back. RefreshLines rebuilds the two display lines from the
 * overridable GetLine1 and GetLine2. GetFileNameFromUrl derives a local file name from the URL, or
 * from the title when the URL gives none. Assign copies public properties from another entry by
 * reflection.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Xml.Serialization;
using System.IO;
using System.Reflection;

namespace dorriVan
{
    public class ActionEntry : BaseEntry
    {
        enActionState actionState;
        string url;
        string fileName;



        /// <summary>
        /// Starts Ready with an empty URL, an empty file name and a fresh ActionEventArgs, so State
        /// can be read before any worker has run.
        /// </summary>
        public ActionEntry()
        {
            ActionState = enActionState.Ready;
            EventArgs = new ActionEventArgs();
            url = "";
            fileName = "";
        }

       

        // Zeilenstrings sind in der Basisklasse enthalten
        protected virtual string GetLine1()
        {
            return Description;
        }

        protected virtual string GetLine2()
        {
            return Note;
        }

        public virtual string GetFileNameFromUrl()
        {

            //deshalb gehe ich vom Titel aus, den es von der Idee her noch geben MUSS
            string fileName = Path.GetFileName(Url);
            // Falls back to Title plus ".xap" in three cases: the URL has no file part, the name
            // is currentbinary.xap in any casing, or a query string is attached. Example: a URL
            // ending in "app.xap?v=2" with Title "My App" gives "My App.xap".
            if (fileName == "" || fileName.ToLower() == "currentbinary.xap" || fileName.IndexOf('?') != -1)
                fileName = Title + ".xap";
            


            //daher brauchen wir die Anpassung des Dateinamens, bei dem alle unnötigen Zeichen entfernt werden
            //Im Klartext werden alle Doppelpunkte, Fragezeichen, Schrägstriche ersetzt

            // Insert wegen unsinniger Zeichen in Titel
            char[] invalidFileNameChars = new char[] { '\\', '/', '?', '*', ':', '<', '>', '|', '"' };
            // Each listed character is removed, not replaced, so "A: B?" becomes "A B".
            Array.ForEach(invalidFileNameChars, c => fileName = fileName.Replace(c.ToString(), string.Empty));




            return fileName;
        }

        [XmlIgnore]
        public ActionEventArgs EventArgs { get; set; }

        [XmlIgnore]
        public enActionState ActionState
        {
            get
            {
                return actionState;
            }
            set
            {
                // Notifies only on a real change, so setting the same state again does not refresh
                // bindings.
                if (actionState != value)
                {
                    actionState = value;
                    OnPropertyChanged("ActionState");
                }
            }
        }

        public virtual string Url
        {
            get
            {
                return url;
            }
            set
            {
                url = value;
                OnPropertyChanged("Url");
            }
        }

       
        public string FileName
        {
            get
            {
                return fileName;
            }
            set
            {
                fileName = value;
                OnPropertyChanged("FileName");
            }
        }


        /// <summary>
        /// Has no change notification of its own; changes surface only through EventArgs.StateInfo.
        /// </summary>
        [XmlIgnore]
        public string State
        {
            get
            {

                return EventArgs.StateInfo;

            }
        }

        /// <summary>
        /// Overwrites Description and Note with the virtual line getters. Here those return the
        /// current values, so only a subclass override changes the text.
        /// </summary>
        public void RefreshLines()
        {
            Description = GetLine1();
            Note = GetLine2();

        }

        public void Assign(ActionEntry item)
        {
            try
            {
                // Takes the property list from this instance's runtime type and skips IsSelected.
                // EventArgs has a public setter, so it is copied by reference and both entries
                // then share one progress object. Any exception ends the copy at that point and is
                // handed to the logger.
                PropertyInfo[] pinfo = this.GetType().GetProperties();
                foreach (PropertyInfo pi in pinfo)
                {
                    if (pi.CanRead && pi.CanWrite && pi.Name != "IsSelected")
                    {
                        object value = pi.GetValue(item, null);
                        pi.SetValue(this, value, null);
                    }
                }
            }
            catch (Exception ex)
            {
                wLogger.I.Exception = ex;
            }
        }





    }
}
