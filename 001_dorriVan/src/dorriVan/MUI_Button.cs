/*
 * The framework's button: a plain Button that keeps the Button's theme style.
 */
using System.Windows.Controls;

namespace dorriVan
{
    public class MUI_Button : Button
    {
    }
}
