/*
 * Declares a completion callback that carries an ActionEntry, a model contract for selecting,
 * cloning, adding, editing, removing, checking and saving untyped items, and a selectable-entry
 * contract.
 */
using System.Windows;
using System.Windows.Controls;
using System.Xml.Serialization;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Info;
using Microsoft.Phone.Shell;
using Microsoft.Phone.Tasks;


namespace dorriVan
{
    #region Method Arguments

    public delegate void AsyncCompletedHandler(object sender, ActionEntry actionEntry);

    #region Interfaces
    public interface IBaseEntryModel
    {
        object GetNewItem();
        object GetSelectedClone();
        object GetSelected();

        void Select(object item);

        /// <summary>
        /// Add, Edit and Remove report success as a bool.
        /// </summary>
        bool Add(object item);
        bool Edit(object item);
        bool Remove(object item);
        bool Exist(object item);

        void Save();

    }

    public interface IBaseEntry
    {
        bool IsSelected { get; set; }
    }
    #endregion

    #endregion


}
