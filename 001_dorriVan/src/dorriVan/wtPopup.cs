/*
 * Declares list-selection commands visible only inside this assembly, and generic delegates that
 * report a selected item with its item list; the popup variant also passes the action and a
 * success flag.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Shell;
using dorriVan;
using System.Xml.Serialization;
using Microsoft.Phone.Info;
using Microsoft.Phone.Tasks;
using System.Windows.Resources;
using System.IO.IsolatedStorage;
using System.Collections;

namespace dorriVan
{
    internal enum enListBoxSelection { SelectAll, DeselectAll, ChangeSelectionMode };

    #region EventHandler


    public delegate void ActionEntryEventHandler<T>(Object sender, T selectedItem, IList items);
    public delegate void ActionPopupCompletedEventHandler<T>(Enum enAction, T selectedItem, IList items, bool success);

    #endregion

}
