/*
 * Asks the user for one line of text in a popup: a title, a message, a text box holding Value, an
 * OK button and, when IsCancelVisible, a Cancel button. OK (or the Enter key in the text box)
 * completes with PopUpResult.Ok and the typed text as Result; Cancel completes with
 * PopUpResult.Cancelled and the Value given before. The parts come from the template in
 * Themes/generic.xaml.
 */
#region Using reia
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using dorriVan;
#endregion // Using

namespace dradaRex
{
  public class InputPrompt : PopUp<string, PopUpResult>
  {
    #region Private member
    private const string titleName = "txTitle";
    private const string messageName = "txMessage";
    private const string valueName = "txValue";
    private const string okName = "btOk";
    private const string cancelName = "btCancel";

    private string title = "";
    private string message = "";
    private string value = "";
    private bool isCancelVisible;

    protected TextBlock txTitle;
    protected TextBlock txMessage;
    protected TextBox txValue;
    protected Button btOk;
    protected Button btCancel;
    #endregion // Private member

    #region Construction
    public InputPrompt()
    {
    }

    /// <summary>
    /// Shows a prompt and hands its result to completed.
    /// </summary>
    public static InputPrompt Show(string title, string message, string value, bool isCancelVisible, EventHandler<PopUpEventArgs<string, PopUpResult>> completed)
    {
      InputPrompt prompt = new InputPrompt();
      prompt.Title = title;
      prompt.Message = message;
      prompt.Value = value;
      prompt.IsCancelVisible = isCancelVisible;
      if (completed != null)
        prompt.Completed += completed;
      prompt.Show();
      return prompt;
    }
    #endregion // Construction

    #region Properties
    public string Title
    {
      get { return title; }
      set
      {
        title = value;
        if (txTitle != null) txTitle.Text = value ?? "";
      }
    }

    public string Message
    {
      get { return message; }
      set
      {
        message = value;
        if (txMessage != null) txMessage.Text = value ?? "";
      }
    }

    /// <summary>
    /// The text shown in the text box when the prompt opens.
    /// </summary>
    public string Value
    {
      get { return value; }
      set
      {
        this.value = value;
        if (txValue != null) txValue.Text = value ?? "";
      }
    }

    public bool IsCancelVisible
    {
      get { return isCancelVisible; }
      set
      {
        isCancelVisible = value;
        if (btCancel != null) btCancel.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
      }
    }
    #endregion // Properties

    #region Template Child
    public override void OnApplyTemplate()
    {
      try
      {
        base.OnApplyTemplate();
        txTitle = GetTemplateChild(titleName) as TextBlock;
        txMessage = GetTemplateChild(messageName) as TextBlock;
        txValue = GetTemplateChild(valueName) as TextBox;
        btOk = GetTemplateChild(okName) as Button;
        btCancel = GetTemplateChild(cancelName) as Button;

        Title = title;
        Message = message;
        Value = value;
        IsCancelVisible = isCancelVisible;

        btOk.Click += new RoutedEventHandler(btOk_Click);
        btCancel.Click += new RoutedEventHandler(btCancel_Click);
        txValue.KeyUp += new KeyEventHandler(txValue_KeyUp);
        txValue.Focus();
        txValue.SelectAll();
      }
      catch (Exception ex)
      {
        wLogger.I.Exception = ex;
      }
    }
    #endregion // Template Child

    #region Events handling
    private void btOk_Click(object sender, RoutedEventArgs e)
    {
      Complete(PopUpResult.Ok);
    }

    private void btCancel_Click(object sender, RoutedEventArgs e)
    {
      Complete(PopUpResult.Cancelled);
    }

    private void txValue_KeyUp(object sender, KeyEventArgs e)
    {
      if (e.Key == Key.Enter)
        Complete(PopUpResult.Ok);
    }

    private void Complete(PopUpResult result)
    {
      // A second click after the popup closed completes nothing.
      if (!IsOpen)
        return;
      if (result == PopUpResult.Ok)
        value = txValue.Text;
      OnCompleted(new PopUpEventArgs<string, PopUpResult>()
      {
        Result = value,
        PopUpResult = result
      });
    }
    #endregion // Events handling
  }
}
