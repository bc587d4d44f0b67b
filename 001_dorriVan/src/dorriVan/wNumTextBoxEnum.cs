/*
 * Declares the Integer and Double modes; Integer is 0 and so is the enum's default value.
 */
using System;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Controls;
using System.Windows.Threading;
using Microsoft.Phone.Tasks;
using Microsoft.Phone.Info;
using dorriVan;

namespace dorriVan
{
    #region Globals


    public enum wNumTextBoxEnum
    {
        Integer, Double
    }

    #endregion
}
