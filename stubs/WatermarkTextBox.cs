// Stand-in for the Xceed WPF Toolkit's WatermarkTextBox, which no registry here serves: a plain
// text box.
using System.Windows.Controls;

namespace Xceed.Wpf.Toolkit
{
    public class WatermarkTextBox : TextBox
    {
    }
}
