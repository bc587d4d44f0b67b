/*
 * Declares action lifecycle states and helper action kinds, plus contracts for running an action
 * on a list of items and for showing a popup with optional items.
 */
using System.Windows.Resources;
using System.Collections;
using System.Collections.Generic;

namespace dorriVan
{
    public enum enActionState
    {
        Ready, InProgress, Canceling, Done, Error, Completed
    }

    public enum enXapHelper
    {
        Sign, Patch, Backup, Restore
    }

    #region interfaces
    public interface IActionExecute
    {
         void ActionExecute(object sender, object aEntry, IList items);
    }

    public interface IActionPopupModel
    {
       void ShowPopup(IList items = null);
    }
    #endregion

}
