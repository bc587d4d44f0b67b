/*
 * Progress record for one action: status text, percentage, the last exception and the action
 * value. Workers update it, and views observe it through property-change notifications.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;


namespace dorriVan
{
    public class ActionEventArgs : NotifyPropertyChanged
    {
        string state;
        int percentage; //0 - 100


        public ActionEventArgs()
        {
            StateInfo = "";
            percentage = 0;
            Exception = null;


        }
        public string StateInfo
        {
            get
            {
                return state;
            }
            set
            {
                if (state != value)
                {
                    state = value;

                    // StateInfo's notification is routed through Helper.Invoke. Percentage raises
                    // its notification directly on the calling thread.
                    Helper.Invoke(() =>
                    {
                        OnPropertyChanged("StateInfo");
                    });


                }

            }
        }

        public Exception Exception { get; set; }

        public Enum Action { get; set; }


        /// <summary>
        /// ActionWorker sets this to -1 after a finished action, outside the 0–100 range noted on
        /// the field.
        /// </summary>
        public int Percentage
        {
            get
            {
                return percentage;
            }
            set
            {
                if (percentage != value) 
                {
                    percentage = value;
                    OnPropertyChanged("Percentage");
                }
            }
        }




    }
}
