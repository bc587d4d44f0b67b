/*
 * Base of the framework's popups (PopupMenu, InputPrompt): a control whose template comes from the
 * theme style keyed by its own type (Themes/generic.xaml). Show opens it in a Popup; OnCompleted
 * closes that popup and then raises Completed with the result, so a handler may open another.
 */
#region Using reia
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using dorriVan;
#endregion // Using

namespace dradaRex
{
  public abstract class PopUp<T, TPopUpResult> : Control
  {
    #region Private member
    private Popup popup;
    #endregion // Private member

    #region Construction
    protected PopUp()
    {
      // The theme style (and so the template with its named parts) is the one of the concrete type.
      DefaultStyleKey = GetType();
    }
    #endregion // Construction

    #region Events
    /// <summary>
    /// Raised once the popup is closed, with the result the user gave.
    /// </summary>
    public event EventHandler<PopUpEventArgs<T, TPopUpResult>> Completed;

    protected virtual void OnCompleted(PopUpEventArgs<T, TPopUpResult> e)
    {
      try
      {
        if (popup != null)
        {
          popup.IsOpen = false;
          popup.Child = null;
          popup = null;
        }
      }
      catch (Exception ex)
      {
        wLogger.I.Exception = ex;
      }

      EventHandler<PopUpEventArgs<T, TPopUpResult>> handler = Completed;
      if (handler != null)
        handler(this, e);
    }
    #endregion // Events

    #region Show
    /// <summary>
    /// True while the popup is shown.
    /// </summary>
    public bool IsOpen
    {
      get { return popup != null && popup.IsOpen; }
    }

    /// <summary>
    /// Opens the popup with this control as its child; the template is applied when it opens.
    /// </summary>
    public virtual void Show()
    {
      try
      {
        if (popup == null)
        {
          popup = new Popup();
          popup.Child = this;
        }
        popup.IsOpen = true;
      }
      catch (Exception ex)
      {
        wLogger.I.Exception = ex;
      }
    }
    #endregion // Show
  }
}
