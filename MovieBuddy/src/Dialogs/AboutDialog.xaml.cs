/*
 * A window that shows the full path of the folder where the given manager keeps its data.
 */
using MovieModel.FileSystem;
using MovieModel.Model;
using System.Windows;

namespace MovieBuddy.Dialogs
{
    /// <summary>
    /// Interaction logic for AboutDialog.xaml
    /// </summary>
    public partial class AboutDialog : Window
    {
        public AboutDialog(Manager manager)
        {
            InitializeComponent();
            // The cast throws InvalidCastException unless manager is a FileSystemManager.
            dataFolderLabel.Text = ((FileSystemManager)manager).Directory.FullName;
        }
    }
}
