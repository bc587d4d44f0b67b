/*
 * Defines a worker contract that runs an action asynchronously, either a given enum action or
 * DefaultAction, exposes its state and entry, and raises ActionCompleted with itself and the
 * entry.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

using Microsoft.Phone.Controls;
using Microsoft.Phone.Tasks;

namespace dorriVan
{
    #region Action

    public delegate void ActionWorkerEventHandler(IActionWorker aWorker, ActionEntry aEntry);

    public interface IActionWorker
    {
        void RunAsync(Enum actionType);
        void RunAsync();
        void Cancel();
        void Dispose();

        Enum DefaultAction { get; set; }
        enActionState State { get; }
        ActionEntry ActionEntry { get; }

        event ActionWorkerEventHandler ActionCompleted;
    }

    #endregion

}
