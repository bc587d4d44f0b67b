/*
 * A content control with two string dependency properties, Title and TitleInfo, whose look comes
 * from the default style keyed to its own type. When the template is applied, TitleInfo is set to
 * Helper.Title.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;


namespace dorriVan
{
    public class wLayoutGrid : ContentControl
    {
        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register("Title", typeof(string), typeof(wLayoutGrid), null);
        public string Title
        {
            // The as cast gives null while the property is unset, since it was registered without
            // metadata and so defaults to null.
            get { return GetValue(TitleProperty) as string; }
            set { SetValue(TitleProperty, value); }
        }

        public static readonly DependencyProperty TitleInfoProperty =
            DependencyProperty.Register("TitleInfo", typeof(string), typeof(wLayoutGrid), null);
        public string TitleInfo
        {
            get { return GetValue(TitleInfoProperty) as string; }
            set { SetValue(TitleInfoProperty, value); }
        }


        public wLayoutGrid()
            : base()
        {
            try
            {
                // Ties the control to the default style keyed by this type; an exception here is
                // swallowed and the control is still built.
                this.DefaultStyleKey = typeof(wLayoutGrid);
            }
            catch (Exception)
            {
            }
        }

        public override void OnApplyTemplate()
        {
            try
            {
                base.OnApplyTemplate();
                this.GetTemplateChild("ContentContainer");
                // Runs after the base template is applied, so it replaces any TitleInfo set in
                // markup; a failure is dropped silently.
                this.TitleInfo = Helper.Title;
            }
            catch (Exception)
            {
            }
        }
    }
}
