using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using MovieBuddy.Controls;
using MovieModel.FileSystem;
using System.IO;
using MovieModel.Common;
using MovieModel.Model;
using MovieModel.Model.Common;
using MovieBuddy.Dialogs;
using MovieBuddy.Views;
using MovieBuddy.Views.TriViews;
using System.Windows.Media;
using System.Security;
using System.ComponentModel;
using System.Windows.Automation;
using System.Windows.Automation.Provider;
using System.Windows.Automation.Peers;
using System.Diagnostics;
using System.Windows.Threading;
using System.Threading;
using MovieBuddy.Events;
using MovieBuddy.Helpers;
using MovieModel.Search;


namespace MovieBuddy
{
	/// <summary>
	/// Interaction logic for MainWindow.xaml
	/// </summary>
	public partial class MainWindow : Window
	{

		static readonly Brush ActiveBrush = Brushes.DeepSkyBlue;

		IDictionary<Button, IMovieBuddyViewController<UserControl>> buttonsToViews;

		Button currentViewSelection;
		readonly Manager manager;
		Thread newMovieFinder;
		MovieDetector detector;

		public MainWindow()
		{
			// Restore main window position
			KewlStuff.Misc.FormSizeSaver.RegisterForm(this,
					() => Properties.Settings.Default.MainWindowSettings,
					s =>
					{
						// Saved immediately, so the position survives even if the app exits
						// abnormally.
						Properties.Settings.Default.MainWindowSettings = s;
						Properties.Settings.Default.Save();
					});


			// Any failure while creating or loading the library ends the process with exit code 1,
			// so the code below never runs without a manager.
			try
			{
				InitializeComponent();

				// Initialize model
				string folder = System.Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
				DirectoryInfo dirInfo = new DirectoryInfo(folder + "/MovieBuddy");
				manager = new FileSystemManager(dirInfo);
				// Storage is initialized only when the MovieBuddy directory is missing; an
				// existing directory with missing files goes straight to Load and ends up in the
				// error message.
				if (!dirInfo.Exists) manager.InitializeStorage();
				manager.Load(new ProgressWatcher());
			}
			catch (Exception x)
			{
				MessageBox.Show(x.Message + ".   If a file is missing or corrupted, either recover it or remove the entire directory to start from scratch.\n\n" + x.StackTrace);
				Environment.Exit(1);
			}

			movieView1.Manager = manager;

			// Make sure playlist dialog displays in the right state when created
			// then initialize it's play button to reflect it's state
			PlaylistDialog playlistWindow = PlaylistDialog.Instance;
			playlistWindow.IsVisibleChanged += delegate(object s, DependencyPropertyChangedEventArgs e)
			{
				// The button colour follows every visibility change, including hides started from
				// the playlist window itself.
				playListBut.Foreground = PlaylistDialog.Instance.IsVisible ? ActiveBrush : Brushes.Black;
			};

			// Associate the buttons with their respective views
			this.buttonsToViews = new Dictionary<Button, IMovieBuddyViewController<UserControl>>
				{
					{moviesButton, new MovieViewController(manager, movieView1)}, // The movie view is created in xaml, so we need to pass the already created view to the controller
					{tagsButton, new TagView(manager) }, // The rest of the tableviews are created programatically here
					{peopleButton, new PeopleView(manager)}
				};

			// Add a click handler to all the buttons
			foreach (Button viewButton in this.buttonsToViews.Keys)
			{
				// Each handler captures its own copy of the button, so a click always switches to
				// the view of the button that was clicked.
				Button viewButton2 = viewButton;
				viewButton2.Click += (sender, e) => this.ViewButtonClicked(viewButton2);
			}

			// Show the movies, and highlight the button button
			this.ViewButtonClicked(this.moviesButton);

			// Watch the configured folder for new movies
			detector = new MovieDetector(manager);
			detector.DetectVideoFolder = Properties.Settings.Default.NewMovieFinderFolder;

			// Stop watching for new movies when the main window is closed
			Closing += (sender, e) =>
			{
				detector.Shutdown();
			};

			// Keeps the playlist from holding movies that were removed from the library.
			manager.MovieRemoved += new EventHandler<ItemRemovedEventArgs<Movie>>(MovieRemoved);
		}

		private void MovieRemoved(object sender, ItemRemovedEventArgs<Movie> e)
		{
			// If the movie is currently in the playlist, remove it
			PlaylistDialog.Instance.RemoveMovie(e.RemovedItem);
		}

		/// <summary>
		/// Only the first call sees a null selection. Clicking the already selected button returns
		/// early, so the search is not reapplied.
		/// </summary>
		private void ViewButtonClicked(Button viewSelection)
		{
			if (this.currentViewSelection != null)
			{
				// Ignore the click if this button is already the current selection
				if (viewSelection == this.currentViewSelection)
				{
					return;
				}

				// Reset the existing hightlighted button to the default
				this.currentViewSelection.Foreground = Brushes.Black;
			}

			// Set this button to highlighted
			viewSelection.Foreground = ActiveBrush;

			// Set the table shown on the screen to the new view
			this.viewPanel.Children.Clear();
			// Only the three buttons registered in buttonsToViews are valid here; any other button
			// throws KeyNotFoundException.
			this.viewPanel.Children.Add(this.buttonsToViews[viewSelection].Control);

			// This button becomes the new current view selection
			this.currentViewSelection = viewSelection;

			// Refresh the new current view with the current search
			this.ApplyCurrentSearchToCurrentView();
		}

		/// <summary>
		/// Wired from XAML but does nothing; view switching comes from the handlers added in the
		/// constructor.
		/// </summary>
		private void ViewButtonClickedHandler(object sender, RoutedEventArgs e)
		{
		}

		private void LoadedHandler(object sender, RoutedEventArgs e)
		{

		}

		private void NewMovieButtonClick(object sender, RoutedEventArgs e)
		{
			NewMovieDialog dialog = new NewMovieDialog(manager);
			dialog.Show();
		}

		private void AboutClicked(object sender, RoutedEventArgs e)
		{
			AboutDialog dialog = new AboutDialog(manager);
			dialog.ShowDialog();
		}

		private void SearchTextChanged(object sender, TextChangedEventArgs e)
		{
			// Apply the search to the current view
			this.ApplyCurrentSearchToCurrentView();
		}

		private void ApplyCurrentSearchToCurrentView()
		{
			// Apply the search to the current view (if there is one)
			if (this.currentViewSelection != null)
			{
				this.buttonsToViews[this.currentViewSelection].InvokeSearchChanged(new SearchEventArgs
				{
					NewSearchValue = this.ParseSearch()
				});
			}
		}

		/// <summary>
		/// The whole text becomes one free term and is not split, so "star wars" gives Free = {
		/// "star wars" }.
		/// </summary>
		private SearchQuery ParseSearch()
		{
			var searchText = this.searchBox.Text;

			if (string.IsNullOrEmpty(searchText))
			{
				// No search criteria is equivalent to no search
				return new SearchQuery();
			}
			else
			{
				return new SearchQuery
				{
					Free = new[] { searchText }
				};
			}
		}

		private void MSTBTestClick(object sender, RoutedEventArgs e)
		{
			new MovieBuddy.Controls.MSTB.MSTBTest().Show();
		}

		private void MediaPlayersMenuClick(object sender, RoutedEventArgs e)
		{
			MediaPlayerSetup dialog = new MediaPlayerSetup();
			dialog.ShowDialog();
		}

		private void ClosingHandler(object sender, CancelEventArgs e)
		{
			PlaylistDialog.Instance.RealClose();
		}

		private void PlayListButHandler(object sender, RoutedEventArgs e)
		{
			var dialog = PlaylistDialog.Instance;

			// If it is visible, hide it, else show it.
			//  I would just use dialog.IsVisible = true/false, but the IsVisible property doesn't work.
			//  Note that since the playlist dialog is not modal, using the Show method will allow the user
			//  to continune to navigate this main window while it is open
			if (dialog.IsVisible && dialog.WindowState == WindowState.Minimized)
			{
				// Dialog is open, but minimized.  Open it up.
				dialog.WindowState = WindowState.Normal;
			}
			else if (dialog.IsVisible)
			{
				dialog.Hide();
			}
			else
			{
				dialog.Show();
				if (dialog.Visibility == Visibility.Collapsed)
				{
					dialog.Visibility = System.Windows.Visibility.Visible;
				}
			}


		}

		private void OptionsClick(object sender, RoutedEventArgs e)
		{
			OptionsDialog dlg = new OptionsDialog();
			dlg.MovieDetectionFolder = Properties.Settings.Default.NewMovieFinderFolder;
			var res = dlg.ShowDialog();
			// ShowDialog returns a nullable bool; only an explicit true applies the folder, and
			// cancel leaves both the setting and the detector unchanged.
			if (res.HasValue && res.Value)
			{
				Properties.Settings.Default.NewMovieFinderFolder = dlg.MovieDetectionFolder;
				Properties.Settings.Default.Save();
				detector.DetectVideoFolder = dlg.MovieDetectionFolder;
			}
		}
	}
}
