/*
 * Subclasses the Xceed toolkit watermark text box, adding no behavior of its own.
 */
#region Imports

using System.Windows;
using Xceed.Wpf.Toolkit;

#endregion

namespace MovieBuddy.Controls
{
    public class WatermarkTextBox : Xceed.Wpf.Toolkit.WatermarkTextBox
    {
        public WatermarkTextBox()
        {
        }
    }
}
