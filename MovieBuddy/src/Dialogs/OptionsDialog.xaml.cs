/*
 * Edits the movie detection folder through MovieDetectionFolder and reports through DialogResult
 * whether the choice should be saved.
 */
using System.Windows;

namespace MovieBuddy.Dialogs
{
	/// <summary>
	/// Interaction logic for OptionsDialog.xaml
	/// </summary>
	public partial class OptionsDialog : Window
	{
		public OptionsDialog()
		{
			InitializeComponent();
		}

		public string MovieDetectionFolder
		{
			get { return MovieDetectionPicker.FileName; }
			set { MovieDetectionPicker.FileName = value; }
		}

		private void CancelPressed(object sender, RoutedEventArgs e)
		{
			DialogResult = false;
			Close();
		}

		private void SavePressed(object sender, RoutedEventArgs e)
		{
			DialogResult = true;
			Close();
		}
	}
}
