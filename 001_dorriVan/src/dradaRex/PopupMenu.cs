/*
 * Shows a list of menu items in a popup and reports the picked item as the popup's completion
 * result. The constructor only stores the item list. The list box is looked up when the control
 * template is applied, where it is also sized, hooked to selection changes and filled with the
 * stored items, so the items appear only after the template is applied.
 */
#region Using reia
using System;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using System.Windows.Input;
#endregion // Using

namespace dradaRex 
{
  public class PopupMenu : PopUp<string,dorriVan.PopupMenuItem>
  {
    #region Private member

    /// <summary>
    /// Name of the ListBox part that OnApplyTemplate looks up in the control template.
    /// </summary>
    private const string mainControlName = "lstMenuItems";
    /// <summary>
    /// Kept from construction until OnApplyTemplate copies it into the list box; null leaves the
    /// menu empty.
    /// </summary>
    List<dorriVan.PopupMenuItem> cmItems;
    protected ListBox mainList;
    #endregion // Private member
    
    #region Construction
    
    public PopupMenu(List<dorriVan.PopupMenuItem> menuItems)
    {
      try
      {
        this.cmItems = menuItems;
      }
      catch (Exception ex)
      {
        MessageBox.Show(ex.Message);
      }
    }
    #endregion // Construction

    #region Events handling
    private void PopupMenu_Tap(object sender, GestureEventArgs e)
    {
      
    }

    #region mainList_SelectionChanged
    /// <summary>
    /// Fire when selected item is changed.
    /// </summary>
    /// <param name="sender"> instance of the caller</param>
    /// <param name="e"></param>
    void mainList_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      try
      {
        // Every selection change completes the popup with the selected item as PopUpResult; when
        // the selection is cleared, SelectedItem is null and so is PopUpResult.
        base.OnCompleted(new dorriVan.PopUpEventArgs<string,dorriVan.PopupMenuItem>()
        {
          Result = mainList.ToString(),
          PopUpResult = (dorriVan.PopupMenuItem)mainList.SelectedItem
        });        
      }
      catch (Exception ex)
      {            
        MessageBox.Show(ex.Message);
      }
    }
    #endregion // mainList_SelectionChanged

   
    #endregion // Events handling 

    #region Template Child

    public override void OnApplyTemplate()
    {
      try
      {
        this.Focus();        
        base.OnApplyTemplate();
        // If the template has no ListBox with that name, the cast yields null, the next line
        // throws, and the catch shows the message.
        this.mainList = GetTemplateChild(mainControlName) as ListBox;
        this.mainList.Width = 380;
        this.mainList.HorizontalAlignment = HorizontalAlignment.Stretch;
        this.mainList.HorizontalContentAlignment = HorizontalAlignment.Center;
        mainList.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(mainList_SelectionChanged);
        
        // Items are added in list order, so the menu shows them in the order the caller gave.
        if (cmItems != null)
          foreach (dorriVan.PopupMenuItem item in cmItems)
          {
            mainList.Items.Add(item);
          }
      }
      catch (Exception ex)
      {

        MessageBox.Show(ex.Message);
      }
    }

    #endregion Template Child
  }
}
