/*
 * Keeps a list of entries of type T for a bound view. Load fills RawItems through Read, and
 * OnDataLoading puts defaults into an empty list. OnDataLoaded then passes the list through
 * OrderAndFilter and copies it into the observable Items with one Reset notification. DataState
 * becomes Loading at the start and Loaded once Items is filled, and a Load called while loading
 * returns at once. Add and Remove change Items and RawItems together, and entries are matched by
 * hash code. Subclasses supply Write for Save, and the selection is edited through a copy made by
 * GetSelectedClone that SetSelected writes back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Reflection;
using System.Xml.Serialization;
using System.Net.NetworkInformation;


namespace dorriVan
{
    #region class BaseEntryModel<T>
    public abstract class BaseEntryModel<T> : NotifyPropertyChanged, IBaseEntryModel where T : new()
    {

        #region EventHandler

        public event EventHandler DataLoaded;
        public event EventHandler DataLoading;

        public event SelectedItemChangedEventHandler<T> SelectedItemChanged;

        #endregion EventHandler

        #region constructor/destructor
        /// <summary>
        /// With the default name the model is named after T, so for an entry type called Customer
        /// the Name is "Customer_Model".
        /// </summary>
        protected BaseEntryModel(string modelName = "{default}")
        {
            // Save locks on this object, so Write runs for only one caller at a time.
            lockWrite = new object();
           
            rawItems = new List<T>();
            Name = modelName == "{default}" ? typeof(T).Name + "_Model" : modelName;
            items = new ObservableCollectionEx<T>();

        }

        ~BaseEntryModel()
        {
        }

        #endregion constructor/destructor

        #region class BaseEntryModel<T> implement IBaseEntryModel
        object IBaseEntryModel.GetNewItem()
        {
            return this.GetNewItem();
        }

        object IBaseEntryModel.GetSelectedClone()
        {
            return this.GetSelectedClone();
        }

        object IBaseEntryModel.GetSelected()
        {
            return this.GetSelected();
        }

        /// <summary>
        /// The untyped members let callers that do not know T use the model. An argument that is
        /// not a T is ignored, or gives false.
        /// </summary>
        void IBaseEntryModel.Select(object item)
        {
            if (item is T) Select((T)item);
        }

        bool IBaseEntryModel.Add(object item)
        {
            return (item is T) ? Add((T)item) : false;
        }


        /// <summary>
        /// Edit does not replace the entry in Items. It copies the given item's properties onto the
        /// selected entry.
        /// </summary>
        bool IBaseEntryModel.Edit(object item)
        {
            return (item is T) ? SetSelected((T)item) : false;
        }

        bool IBaseEntryModel.Remove(object item)
        {
            return (item is T) ? Remove((T)item) : false;
        }

        bool IBaseEntryModel.Exist(object item)
        {
            return (item is T) ? Exist((T)item) : false;
        }
        #endregion class BaseEntryModel<T> implement IBaseEntryModel

        #region BaseEntryModel<T> properties


        public string Name { get; private set; }




        /// <summary>
        /// Runs after Read and before Items is filled. A null or empty raw list is first replaced
        /// by InitDefaultItems, which gives an empty list unless a subclass overrides it, and
        /// DataLoading is raised afterwards.
        /// </summary>
        protected virtual void OnDataLoading(ref IList<T> rawItems)
        {

            if (rawItems == null || rawItems.Count() == 0)
            {
                InitDefaultItems(ref rawItems);
            }

            if (DataLoading != null)
            {
                DataLoading(this, new EventArgs());
            }
        }

        /// <summary>
        /// The action is handed to AddRange, so Loaded is set and DataLoaded raised only after
        /// Items has sent its Reset notification.
        /// </summary>
        protected virtual void OnDataLoaded(ref IList<T> rawItems)
        {

            Action action = () =>
            {
                DataState = enDataState.Loaded;
                if (DataLoaded != null)
                {
                    DataLoaded(this, new EventArgs());
                }
            };

            if (rawItems != null)
            {

                // rawItems is passed by ref down from the field, so an override that sorts in
                // place or assigns a new list also changes RawItems, not just Items.
                OrderAndFilter(ref rawItems);
                Items.Clear();
                Items.AddRange(rawItems, action);

            }

        }

        protected void OnSelectedItemChanged(SelectedItemChangedEventArgs<T> e)
        {
            if (SelectedItemChanged != null)
            {
                SelectedItemChanged(this, e);
            }
        }

        protected IList<T> rawItems;
        public IList<T> RawItems
        {
            get { return rawItems; }
        }

        /// <summary>
        /// Hook for subclasses to sort or filter before Items is filled; the base leaves the list
        /// as it is.
        /// </summary>
        protected virtual void OrderAndFilter(ref IList<T> sourceItems)
        {

        }

        /// <summary>
        /// Unlike Find, this matches with Equals, and any exception raised during the comparison
        /// gives -1.
        /// </summary>
        protected int GetIndexOf(T aEntry)
        {
            try
            {

                for (int i = 0; i < Items.Count; i++)
                {
                    if (Items[i].Equals(aEntry))
                    {
                        return i;
                    }
                }
                return -1;
            }
            catch
            {
                return -1;
            }

        }

        protected ObservableCollectionEx<T> items;
        public ObservableCollectionEx<T> Items
        {
            get { return items; }
            set
            {
                items = value;
                OnPropertyChanged("Items");
            }
        }


        /// <summary>
        /// The getter looks the selected item up with Find, so it is -1 when nothing is selected.
        /// The setter ignores an index out of range; with three items, 3 or -1 change nothing.
        /// </summary>
        public int SelectedIndex
        {
            get
            {
                return Find(selectedItem);
            }
            set
            {

                if (value > -1 && value < Items.Count)
                {

                    SelectedItem = Items[value];

                    OnPropertyChanged("SelectedIndex");


                }
            }


        }

        private T selectedItem;
        public virtual T SelectedItem
        {
            get
            {
                return selectedItem;
            }

            set
            {
                // When nothing is selected, every assignment, null included, counts as a change.
                // Otherwise only a value that is not Equal to the current one raises
                // PropertyChanged and then SelectedItemChanged.
                if ((selectedItem == null) || (!selectedItem.Equals(value)))
                {
                    SelectedItemChangedEventArgs<T> e = new SelectedItemChangedEventArgs<T>();
                    e.oldSelected = selectedItem;
                    e.newSelected = value;
                    selectedItem = value;
                    OnPropertyChanged("SelectedItem");
                    OnSelectedItemChanged(e);
                }

            }
        }

        private enDataState dataState;
        public enDataState DataState
        {
            get { return dataState; }
            set
            {
                if (dataState != value)
                {
                    dataState = value;
                    OnPropertyChanged("DataState");
                }
            }
        }

        #endregion BaseEntryModel<T> properties

        #region class BaseEntryModel<T> methods
        /// <summary>
        /// rawItems is passed by ref, so an override can replace the list itself. The base keeps
        /// the current list, or creates one, and calls the callback at once on the same thread.
        /// </summary>
        protected virtual void Read(ref IList<T> items, Action asyncReadResult)
        {
            if (items == null)
            {
                items = new List<T>();
            }
            if (asyncReadResult != null)
            {
                asyncReadResult();
            }

            // Remote Fall: zu überschreiben und mit if (List != null) erweitern

        }

        public virtual void InitDefaultItems(ref IList<T> items)
        {
            items = new List<T>();
        }

        public void Load(bool sync = false)
        {



            try
            {
                // A Load while another is running is dropped instead of starting a second read of
                // the same list.
                if (DataState == enDataState.Loading)
                {
                    return;
                }

                DataState = enDataState.Loading;

                if (sync)
                {
                    Read(ref rawItems, null);
                    OnDataLoading(ref rawItems);
                    OnDataLoaded(ref rawItems);
                }
                else
                {
                    // In the asynchronous case the callback given to Read passes OnDataLoading and
                    // OnDataLoaded to Helper.BeginBackground as its two actions.
                    Read(ref rawItems, () =>
                    {
                        Helper.BeginBackground(() =>
                        {
                            OnDataLoading(ref rawItems);
                        }, () =>
                        {
                            OnDataLoaded(ref rawItems);
                        });
                    });
                }

            }
            catch (Exception ex)
            {
                // The state goes back to None so that a later Load is not blocked by the Loading
                // check.
                DataState = enDataState.None;
                wLogger.I.Exception = ex;
            }

        }

        private object lockWrite;
        public void Save()
        {
            try
            {
                lock(lockWrite)
                {
                   Write();
                }

            }
            catch (Exception ex)
            {
                // The exception is logged with the method name in front and is not passed to the
                // caller.
                wLogger.I.Exception = new Exception("BaseEntryModel.Save: " + ex.Message, ex);
            }
        }

        protected abstract void Write();



        /// <summary>
        /// Two entries count as the same when their hash codes are equal. What matches therefore
        /// depends on how T overrides GetHashCode.
        /// </summary>
        private int Find(T item, IList<T> items)
        {
            if (item == null) return -1;
            for (int i = 0; i < items.Count; i++)
            {
                if (items[i].GetHashCode().Equals(item.GetHashCode()))
                {
                    return i;
                }
            }
            return -1;
        }


        public int Find(T item)
        {
            return Find(item, Items);
        }

        public bool Exist(T item)
        {
            return (Find(item) == -1) ? false : true;
        }

        /// <summary>
        /// Adds an item only if no entry with the same hash code is in Items, and then to both
        /// lists, so Items and RawItems stay in step.
        /// </summary>
        public virtual bool Add(T item)
        {
            if (item == null) return false;
            if (!Exist(item))
            {
                Items.Add(item);
                RawItems.Add(item);
                return true;
            }
            return false;

        }

        /// <summary>
        /// The position is looked up in Items and in RawItems on its own, because the two lists may
        /// hold the entry at different positions.
        /// </summary>
        public virtual bool Remove(T item)
        {
            if (item == null) return false;
            int index = Find(item);
            if (index == -1)
            {
                return false;
            }
            Items.RemoveAt(index);
            index = Find(item, RawItems);
            RawItems.RemoveAt(index);
            return true;
        }

        public T GetSelectedClone()
        {
            return SelectedItem == null ? default(T) : Clone(SelectedItem);
        }


        public T GetSelected()
        {
            return SelectedItem;
        }


        /// <summary>
        /// Makes a shallow copy. Each public property that can be both read and written is copied,
        /// so reference-typed values are shared with the original.
        /// </summary>
        public T Clone(T item)
        {
            T newItem = new T();

            PropertyInfo[] pinfo = item.GetType().GetProperties();
            foreach (PropertyInfo pi in pinfo)
            {
                if (pi.CanRead && pi.CanWrite)
                {
                    object value = pi.GetValue(item, null);
                    pi.SetValue(newItem, value, null);
                }
            }
            return newItem;
        }

        /// <summary>
        /// Copies the item's readable and writable properties onto the selected instance in place,
        /// so the entry in Items changes without being replaced. With no selection the reflection
        /// call throws, and the error is logged and false returned.
        /// </summary>
        public bool SetSelected(T item)
        {
            try
            {
                T target = SelectedItem;

                PropertyInfo[] pinfo = item.GetType().GetProperties();
                foreach (PropertyInfo pi in pinfo)
                {
                    if (pi.CanRead && pi.CanWrite)
                    {
                        object value = pi.GetValue(item, null);
                        pi.SetValue(target, value, null);
                    }
                }// foreach (PropertyInfo pi in pinfo)
                return true;
            }
            catch (Exception ex)
            {
                wLogger.I.Exception = ex;
                return false;
            }
        }

        public void Select(T item)
        {
            SelectedItem = item;
            return;
        }

        public T GetNewItem()
        {

            return new T();

        }

        #endregion class BaseEntryModel<T> methods

        private void OnDataLoaded0()
        {
            DataState = enDataState.Loaded;
            if (DataLoaded != null)
            {
                DataLoaded(this, new EventArgs());
            }
        }



    }
    #endregion class BaseEntryModel


}
