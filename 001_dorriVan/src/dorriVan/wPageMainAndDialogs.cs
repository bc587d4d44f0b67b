/*
 * Base pages for a phone app. wPageMain puts an About item in the application bar on every
 * navigation and pushes its SelectedPanoramaIndex onto the page's Panorama as its default item.
 * wPageDialog builds an application bar with Done and Cancel, and both go through OnResultClick:
 * Done must pass Validate, then ResultClick fires and the page navigates back. wPageDetailDialog
 * reads a mode from the query string and binds DataContext to a new, cloned or selected item from
 * DataModel. It disables controls for read-only and remove modes, rejects duplicates on insert or
 * clone, and on Done applies the change to DataModel and saves it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Navigation;
using System.Collections.Generic;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;

namespace dorriVan
{
  /// <summary>
  /// Represent base class for all main pages.
  /// </summary>
  public class wPageMain : wPage
  {
    /// <summary>
    /// Menu item to show "About" window.
    /// </summary>
    private ApplicationBarMenuItem miAbout;

    #region SelectedPanoramaIndex DependencyProperty
    /// <summary>
    /// Defaults to 0, and every change of the value goes through
    /// SelectedPanoramaIndexPropertyChanged.
    /// </summary>
    public static readonly DependencyProperty SelectedPanoramaIndexProperty = DependencyProperty.Register("SelectedPanoramaIndex", typeof(int), typeof(wPageMain), new PropertyMetadata(0, new PropertyChangedCallback(SelectedPanoramaIndexPropertyChanged)));

    /// <summary>
    /// Static, so it is shared by all wPageMain instances. SetSelectedPanoramaIndex clears it so
    /// that the next change callback leaves the panorama alone, and the callback's finally block
    /// sets it back to true (SetSelectedPanoramaIndex does too, for a value that did not change).
    /// </summary>
    private static bool setDefaultItem = true;
    /// <summary>
    /// Call when SelectedPanoramaIndexProperty is changed
    /// </summary>
    /// <param name="dpObj"></param>
    /// <param name="change"></param>
    static private void SelectedPanoramaIndexPropertyChanged(DependencyObject dpObj, DependencyPropertyChangedEventArgs change)
    {
      try
      {
        // Acts only on a wPageMain whose new value is an int; any other combination does nothing.
        if (change.NewValue.GetType() == typeof(int) && dpObj is wPageMain )
        {
          wPageMain page = (wPageMain)dpObj;
          if (page != null && wPageMain.setDefaultItem)
          {

            Microsoft.Phone.Controls.Panorama pan = ControlFinder.FindVisualChild<Microsoft.Phone.Controls.Panorama>(page);
            int num = (int)change.NewValue;
            // The Count check ignores an index past the last item: with 3 items, index 2 selects
            // the third item and index 3 is ignored. A negative index passes the check, throws,
            // and goes to the logger.
            if (pan != null && pan.Items.Count > num)
            {
              pan.DefaultItem = pan.Items[num];
            }
          }
        }

      }
      catch (Exception ex)
      {
        // Errors are logged and not rethrown, so a failed lookup never reaches the caller that set
        // the property.
        wLogger.I.Exception = ex;
      }
      finally
      {
        // Runs on every exit path, so a cleared flag suppresses only this one callback.
        wPageMain.setDefaultItem = true;
      }
    }


    /// <summary>
    /// Index of the panorama item shown by default.
    /// </summary>
    public int SelectedPanoramaIndex
    {
      get { return (int)GetValue(SelectedPanoramaIndexProperty); }
      set { SetValue(SelectedPanoramaIndexProperty, value); }
    }

    /// <summary>
    /// Clears the flag before the property is set, so the callback updates the property without
    /// moving the panorama.
    /// </summary>
    public void SetSelectedPanoramaIndex(int value)
    {
      wPageMain.setDefaultItem = false;
      Helper.Invoke(new Action(delegate { this.SelectedPanoramaIndex = value; wPageMain.setDefaultItem = true; }), true, null);
    }

    #endregion // SelectedPanoramaIndex DependencyProperty

    #region Construction

    /// <summary>
    /// Initializes a new instance of the wPageMain class.
    /// </summary>
    public wPageMain()
    {

    }
    #endregion // Construction


    #region wPage overrides

    /// <summary>
    /// Called when page is navigated to.
    /// </summary>
    /// <param name="e">  Information about the event.</param>
    protected override void OnNavigatedTo(NavigationEventArgs e)
    {
      try
      {
        base.OnNavigatedTo(e);


        // A page without an application bar gets no About item.
        if (this.ApplicationBar != null)
        {
          // The menu item is created once per page and reused; the Contains check keeps repeated
          // navigations from adding it twice.
          if (miAbout == null)
          {
            this.miAbout = new ApplicationBarMenuItem();
            this.miAbout.Text = Localization.wAppResources.About;
            this.miAbout.Click += new EventHandler(miAbout_Click);
          }
          if (!this.ApplicationBar.MenuItems.Contains(this.miAbout))
            this.ApplicationBar.MenuItems.Add(this.miAbout);
        }
      }
      catch (Exception ex)
      {
        wLogger.I.Exception = ex;
      }
    }

    #region miAbout_Click 
    /// <summary>
    /// Fire when "About" menu item is click. 
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    void miAbout_Click(object sender, EventArgs e)
    {
      dradaRex.pgAbout.Show(this);
    }
    #endregion // miAbout_Click 

    #endregion // wPage overrides

  }

  /// <summary>
  /// Base class for all "dialog" pages
  /// </summary>
  public class wPageDialog : wPage
  {
    #region ResultClick event

    /// <summary>
    /// Fires when user ended with popup.
    /// </summary>
    public event EventHandler<ResultEventArgs> ResultClick;
    #endregion // ResultClick event

    #region Construction
    public wPageDialog():base()
    {
      // Each dialog gets its own application bar, and the TitleColor resource is applied only when
      // the application defines it.
      ApplicationBar = new ApplicationBar();
      ApplicationBar.Mode = Microsoft.Phone.Shell.ApplicationBarMode.Default;
      ApplicationBar.Opacity = 1;
      ApplicationBar.IsVisible = true;
      ApplicationBar.IsMenuEnabled = true;
      if (Application.Current.Resources["TitleColor"] != null)
      {
        ApplicationBar.ForegroundColor = (Color)Application.Current.Resources["TitleColor"];
      }
      AddAppBarIconButton(Localization.wAppResources.Done, new EventHandler(btDone_Click), "/Images/check.png");
      AddAppBarIconButton(Localization.wAppResources.Cancel, new EventHandler(btCancel_Click), "/Images/cancel.png");

    }
     

    #endregion // Construction

    #region OnResultClick

    protected void OnResultClick(ResultEventArgs e)
    {
      // Cancel skips Validate and always closes. With Done, a false from Validate keeps the page
      // open and ResultClick is not raised.
      if (e.Result == MessageBoxResult.Cancel || this.Validate())
      {
        if (this.ResultClick != null)
          this.ResultClick(this, e);
        // Going back happens only when there is a back entry, so a dialog opened as the first page
        // stays on screen after raising ResultClick.
        if (this.NavigationService.CanGoBack)
          this.NavigationService.GoBack();
      }
    }

    #region Validate
    /// <summary>
    /// When page close, and button is press "Done", 
    /// this method is call. Return true if the page can be close and continue, 
    /// otherwise false to stay at page.
    /// </summary>
    /// <returns>
    /// Return true if the page can be close and continue, otherwise false to stay at page.
    /// </returns> 
    protected virtual bool Validate()
    {
      // Default accepts every Done; derived pages override it to keep the page open.
      return true;
    }
    #endregion // Validate
    #endregion // OnResultClick
    
    #region Event Handling
    private void btDone_Click(object sender, EventArgs e)
    {
      // Done is reported as Yes, which wPageDetailDialog_ResultClick treats as the signal to
      // commit.
      OnResultClick(new ResultEventArgs(MessageBoxResult.Yes));
    }

    private void btCancel_Click(object sender, EventArgs e)
    {
      OnResultClick(new ResultEventArgs(MessageBoxResult.Cancel));
    }
    #endregion // Event Handling
  }

  /// <summary>
  /// Represent dialog page for Adding, Deleting, Editing item.
  /// </summary>
  public class wPageDetailDialog : wPageDialog
  {
    /// <summary>
    /// Description of work mode.
    /// - Insert - for adding new information
    /// - Edit - for editing information
    /// - Remove - for deleting information
    /// </summary>
    protected enDetailDialog Mode;

    /// <summary>
    /// Store data model for data, where the action is taken place.
    /// </summary>
    private IBaseEntryModel dataModel;

    #region DataModel
    /// <summary>
    /// Store data model for data, where the action is taken place.
    /// </summary>
    public IBaseEntryModel DataModel
    {
      get { return dataModel; }
      set
      {
        if (dataModel != value)
        {
          dataModel = value;          
        }
      }
    }
    #endregion // DataModel


    #region Construction

    public wPageDetailDialog()
      : base()
    {
      // Stays None unless the query string supplies a mode.
      this.Mode = enDetailDialog.None;
      // Subscribing to its own event makes the commit run after Validate has passed and before the
      // page navigates back.
      this.ResultClick += new EventHandler<ResultEventArgs>(wPageDetailDialog_ResultClick);
    }
    #endregion // Construction

    #region Override

    #region OnNavigatedTo

    /// <summary>
    /// Prepare page for user action.
    /// </summary>
    /// <param name="e"> Data passed to page.</param>
    protected override void OnNavigatedTo(NavigationEventArgs e)
    {
      base.OnNavigatedTo(e);
      // The mode name is parsed case-insensitively. A missing or empty value leaves Mode
      // unchanged, and a name that is not in enDetailDialog makes Enum.Parse throw.
      if (NavigationContext.QueryString.ContainsKey("mode") && !string.IsNullOrEmpty(NavigationContext.QueryString["mode"]))
      {
        Mode = (enDetailDialog)Enum.Parse(typeof(enDetailDialog), NavigationContext.QueryString["mode"], true);
      }

      #region New Data Binding
      // Binding happens only when DataModel is set and nothing is bound yet, so a DataContext that
      // is already set is kept.
      if (DataModel != null && DataContext == null)
      {
        if (Mode == enDetailDialog.Insert)
        {
          DataContext = DataModel.GetNewItem();
        }
        else if (Mode == enDetailDialog.Clone)
        {
          DataContext = DataModel.GetSelectedClone();
        }
        else
        {
          // Edit, Remove, Readonly and None all bind to the currently selected item.
          DataContext = DataModel.GetSelected();
        }

      }
      #endregion // New Data Binding

      #region Set enable for all controld - if page is readonly

      // Every Control returned by GetVisualChildren is disabled, so in these modes the user can
      // only press Done or Cancel.
      if (Mode == enDetailDialog.Readonly || Mode == enDetailDialog.Remove)
      {
        IEnumerable<FrameworkElement> controls = this.GetVisualChildren();
        foreach (FrameworkElement control in controls)
        {
          if (control is Control)
            ((Control)control).IsEnabled = false;
        }
      }
      #endregion // Set enable for all controld - if page is readonly

      #region Set Title for remove mode
      if (Mode == enDetailDialog.Remove)
      {
        wLayoutGrid panel = this.GetVisualChild<wLayoutGrid>();
        if (panel != null)
          panel.TitleInfo = "Really remove ?";
      }
      #endregion // Set Title for remove mode
      // The mode is shown through wLogger.Notify; OnNavigatedFrom and a committed Done hide it
      // again with NotifyHide.
      wLogger.Notify(this.Mode.ToString(), false, false, 0);
    }
    #endregion // OnNavigatedTo

    #region OnNavigatedFrom
    /// <summary>
    /// Popup is being closed.
    /// </summary>
    /// <param name="e"> Data passed to page.</param>
    protected override void OnNavigatedFrom(NavigationEventArgs e)
    {
      base.OnNavigatedFrom(e);
      wLogger.NotifyHide();
    }
    #endregion // OnNavigatedFrom

    #region Validate

    protected override bool Validate()
    {

      // Only Insert and Clone are checked for duplicates, by asking DataModel.Exist about the
      // bound item; Edit is not checked.
      if (Mode == enDetailDialog.Insert || Mode == enDetailDialog.Clone)
        if (DataModel.Exist(this.DataContext))
        {
          MessageBox.Show("Duplicate item.");
          return false;

        }
     
      return true;

    }
    #endregion // Validate
    #endregion // Override

    #region Database events handling

    private void wPageDetailDialog_ResultClick(object sender, ResultEventArgs e)
    {
      // Cancel reaches here with MessageBoxResult.Cancel and leaves the model untouched.
      if (e.Result == MessageBoxResult.Yes)
      {
        switch (Mode)
        {
          case enDetailDialog.Insert:
          case enDetailDialog.Clone:
            DataModel.Add(DataContext);
            break;
          case enDetailDialog.Edit:
            DataModel.Edit(DataContext);
            break;
          case enDetailDialog.Remove:
            DataModel.Remove(DataContext);
            break;
          // Readonly and None apply no change, yet Save still runs below.
          default:

            break;
        }
        // Save follows every Done, whatever the mode.
        DataModel.Save();
        wLogger.NotifyHide();
      }
    }

    #endregion // Database events handling

  }


}
