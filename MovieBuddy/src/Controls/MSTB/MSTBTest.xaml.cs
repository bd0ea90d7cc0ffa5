/*
 * A window that fills a multi-select text box with fixed sample data: three entries set directly
 * as Items, and five named people given as ItemsSource.
 */
using MovieModel.Model;
using System.Windows;

namespace MovieBuddy.Controls.MSTB
{
    /// <summary>
    /// Interaction logic for MSTBTest.xaml
    /// </summary>
    public partial class MSTBTest : Window
    {
        public MSTBTest()
        {
            InitializeComponent();
            // These entries use negative Ids, so none of them collides with the positive Ids 1 to
            // 5 in the ItemsSource list below.
            multiSelectTextBox1.Items = new MultiSelectTextBoxItem[]
                                            {
                                                new MultiSelectTextBoxItem() { Id = -1, Text = "hello world"},
                                                new MultiSelectTextBoxItem() { Id = -2, Text = "foo"},
                                                new MultiSelectTextBoxItem() { Id = -3, Text = "this is a long one"}
                                            };
            // Assigned after Items, and the two lists share no objects.
            multiSelectTextBox1.ItemsSource = new TestableItem[]
                                                  {
                                                      new TestableItem(1, "Denzel Washington"),
                                                      new TestableItem(2, "Johnny Depp"),
                                                      new TestableItem(3, "John Smith"),
                                                      new TestableItem(4, "Joe Peschi"),
                                                      new TestableItem(5, "George Washington"),
                                                  };
        }
    }
}
