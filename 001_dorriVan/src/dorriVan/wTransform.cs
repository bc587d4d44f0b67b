/*
 * Declares event delegates and enums for data loading, detail dialog modes, web download kinds,
 * popup results and transform-creation flags that can be combined.
 */
using System;

namespace dorriVan
{
    public delegate void SelectedItemChangedEventHandler<T>(object sender, SelectedItemChangedEventArgs<T> e);
    public delegate void ResponseReceivedEventHandler(object sender, ResponseReceivedEventArgs e);
    public delegate void PopupCompletedHandler(PopUpEventArgs<string, PopupMenuItem> ea);

    public enum enDataState
    {
        None, Loading, Loaded, Ready
    };

    public enum enDetailDialog
    {
        None, Readonly, Edit, Insert, Remove, Clone
    }

    public enum enWebWorker
    {
        None, DownloadFile, DownloadString
    }


    public enum PopUpResult
    {
        Cancelled, NoResponse, UserDismissed, Ok
    }

    [Flags]
    public enum TransformCreationMode
    {
        None = 0,
        Create = 1,
        AddToGroup = 2,
        CombineIntoGroup = 8,
        IgnoreIdentityMatrix = 4,
        /// <summary>
        /// 7 equals Create | AddToGroup | IgnoreIdentityMatrix (1 + 2 + 4); CombineIntoGroup (8) is
        /// not part of it.
        /// </summary>
        CreateOrAddAndIgnoreMatrix = 7
    }
}
