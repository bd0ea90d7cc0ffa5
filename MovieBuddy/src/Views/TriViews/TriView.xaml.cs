/*
 * Base control that shows a type name, places the given list control in its panel and passes the
 * manager to the embedded movie view; subclasses handle the clear-selection and edit clicks.
 */
using System.Windows;
using System.Windows.Controls;
using MovieBuddy.Views.MovieListView;
using MovieModel.Model.Common;
using MovieModel.Model;

namespace MovieBuddy.Views.TriViews
{
	/// <summary>
	/// Logique d'interaction pour TriView.xaml
	/// </summary>
	public abstract partial class TriView : UserControl
	{
		protected UserControl LeftControl;

		protected TriView(string typeName, UserControl leftControl, Manager manager)
		{
            LeftControl = leftControl;
			// This must run before the named XAML elements are touched below, or they are still
			// null.
			InitializeComponent();
			typeLabel.Content = typeName;
			listPanel.Children.Add(leftControl);
			movieView.Manager = manager;
			editButton.IsEnabled = false;
		}

		protected abstract void ClearSelectionClicked(object sender, RoutedEventArgs e);
		protected abstract void EditButtonClick(object sender, RoutedEventArgs e);
	}
}
