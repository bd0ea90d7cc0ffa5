/*
 * A user control that shows one selected item as a label with a remove button, sizes itself to the
 * label text, and reports remove clicks with itself as the event data.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace MovieBuddy.Controls.MSTB
{
    /// <summary>
    /// Interaction logic for MSTBItem.xaml
    /// </summary>
    public partial class MSTBItem : UserControl
    {
        MultiSelectTextBoxItem item;
        internal MultiSelectTextBoxItem Item
        {
            get { return item; }
            set
            {
                item = value;
                label1.Content = item.Text;
                FixWidth();
            }
        }

        /// <summary>
        /// Measures with unbounded space to get the label's natural size, then sets Width to that
        /// plus 20, so a label 60 wide gives a width of 80.
        /// </summary>
        public double FixWidth()
        {
            this.Measure(new Size(Double.PositiveInfinity, Double.PositiveInfinity));
            Rect r = new Rect(label1.DesiredSize);
            this.Arrange(r);
            this.Width = r.Width + 20;
            return Width;
        }

        public Brush ItemBackground
        {
            get { return grid.Background; }
            set { grid.Background = value; }
        }

        public MSTBItem()
        {
            InitializeComponent();
            button1.Click += new RoutedEventHandler(ButtonClicked);
        }

        private void ButtonClicked(object sender, RoutedEventArgs e)
        {
            // Passes this control, not the clicked button, so listeners know which item to remove.
            RemoveButtonClicked(sender, new ItemRemoveButtonEventArgs(this));
        }

        internal event EventHandler<ItemRemoveButtonEventArgs> RemoveButtonClicked;
    }

    class ItemRemoveButtonEventArgs : EventArgs
    {
        internal MSTBItem Item { get; private set; }
        internal ItemRemoveButtonEventArgs(MSTBItem item)
        {
            Item = item;
        }
    }
}
