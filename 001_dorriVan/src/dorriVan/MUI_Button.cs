/*
 * The framework's button: a plain Button whose theme style is looked up under MUI_Button, as
 * MUI_ComboBox and MUI_ListBox do for theirs.
 */
using System.Windows.Controls;

namespace dorriVan
{
    public class MUI_Button : Button
    {
        public MUI_Button()
        {
            base.DefaultStyleKey = typeof(MUI_Button);
        }
    }
}
