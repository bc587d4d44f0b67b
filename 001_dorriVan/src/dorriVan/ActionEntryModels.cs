/*
 * Groups several popup models and treats the one at SelectedIndex as the active ActionEntryModel,
 * so a view can switch lists by changing one index. SelectedItem and ActionExecute forward to that
 * model. LoadAll and SaveAll walk every registered model in the order they were added.
 * SelectedIndex starts at 0. With no models added, reading SelectedModel logs the out-of-range
 * exception and returns null.
 */
using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace dorriVan
{
    public class ActionEntryModels<T> : NotifyPropertyChanged, IActionExecute where T : class, new()
    {
        // Model Selector    
        private int selIndex;

        public ActionEntryModels()
        {
            Models = new System.Collections.Generic.List<IActionPopupModel>();
            selIndex = 0;
        }

        private System.Collections.Generic.List<IActionPopupModel> Models
        { get; set; }

        public void AddModel(IActionPopupModel model)
        {
            try
            {
                Models.Add(model);
            }
            catch (Exception ex)
            {
                wLogger.I.Exception = ex;
            }
        }

        public int SelectedIndex
        {
            get { return selIndex;}
            set
            {
                if (selIndex != value)
                {
                    selIndex = value;
                    // SelectedModel is computed from the index, so its change is announced
                    // together with the index.
                    OnPropertyChanged("SelectedIndex");
                    OnPropertyChanged("SelectedModel");
                }
                
            }

        }

        public ActionEntryModel<T> SelectedModel
        {
            get
            {
                try
                {
                    // -1 means no selection. A model that is not an ActionEntryModel<T> also gives
                    // null, through the as cast.
                    if (SelectedIndex == -1) return null;
                    return Models[SelectedIndex] as ActionEntryModel<T>;
                }
                catch (Exception ex)
                {
                    wLogger.I.Exception = ex;
                    return null;
                }
            }
        }

        public object SelectedItem
        {
            get
            {
                try
                {
                    // Any failure, such as no selected model, returns null without logging, unlike
                    // the setter.
                    return SelectedModel.SelectedItem;
                }
                catch
                {
                    return null;
                }

            }
            set
            {
                try
                {
                    SelectedModel.SelectedItem = (T)value;
                }
                catch (Exception ex)
                {
                    wLogger.I.Exception = ex;
                }

            }
        }

        public void LoadAll()
        {
            // foreach casts each element, so every registered model must be a BaseEntryModel<T>.
            // Each one is loaded with the argument false.
            foreach (BaseEntryModel<T> activeModel in Models)
            {
                activeModel.Load(false);
            }

        }

        public void SaveAll()
        {
            foreach (BaseEntryModel<T> activeModel in Models)
            {
                activeModel.Save();
            }
        }

    

        public void ActionExecute(object sender, object aEntry, IList items)
        {
            // Forwards to the selected model, whose ButtonClick handlers receive that model as
            // sender, not this object's caller.
            SelectedModel.ActionExecute(sender, aEntry, items);
        }
    }
}
