/*
 * Keeps one shared playlist window that lists movies and plays them one after another in external
 * processes. PlayMovies replaces the list and starts the first entry, while EnqueueMovies appends
 * entries and makes a double-click start that entry. StartMovie(int) bolds the chosen item,
 * launches the file with the configured VLC program or through the shell, records the process in
 * playingMovies and hands it to a background WaiterThread. When the process exits, the waiter
 * removes it, unbolds the item on the UI thread and, if that movie is still currentMovie, starts
 * the next item in list order. Closing the window hides it unless RealClose was called first.
 */
namespace MovieBuddy.Dialogs
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Linq;
    using System.Threading;
    using System.Windows;
    using System.Windows.Controls;
    using KewlStuff.Misc;

    using MovieModel.Model;

    using MovieBuddy.Views.MovieListView;

    public partial class PlaylistDialog
    {
        /// <summary>
        /// Single shared window; the constructor is private, so every caller uses this one
        /// instance.
        /// </summary>
        public static PlaylistDialog Instance = new PlaylistDialog();
        /// <summary>
        /// The movie started last. A finished process moves on to the next entry only if its movie
        /// still equals this, so starting another movie by hand stops the old one's exit from
        /// skipping ahead.
        /// </summary>
        private Movie currentMovie;
        private bool allowClose;
        /// <summary>
        /// Maps each started movie to its process. The UI thread and the waiter threads both use
        /// it, so each access locks the dictionary itself. Starting the same movie again overwrites
        /// its entry.
        /// </summary>
        private readonly Dictionary<Movie, Process> playingMovies = new Dictionary<Movie, Process>();

        #region Constructor

        private PlaylistDialog()
        {
            // The window's size is read from PlaylistWindowSettings, and each store writes it back
            // and saves the settings.
            FormSizeSaver.RegisterForm(this, () => Properties.Settings.Default.PlaylistWindowSettings, s =>
                                                                                                       {
                                                                                                           Properties.Settings.Default.PlaylistWindowSettings = s;
                                                                                                           Properties.Settings.Default.Save();
                                                                                                       });
            InitializeComponent();
            movieList.OrderSelector = null;
            movieList.SelectionChanged += MovieListSelectionChanged;
            // Both buttons start disabled because nothing is selected yet.
            playButton.IsEnabled = false;
            removeButton.IsEnabled = false;
        }

        #endregion Constructor

        #region Event Handlers

        private void MovieListSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            MovieListItem[] selected = movieList.SelectedItems;
            // Play needs exactly one selection because PlayButtonClicked uses SelectedItems[0].
            // Remove works on any non-empty selection.
            playButton.IsEnabled = selected.Length == 1;
            removeButton.IsEnabled = selected.Length > 0;
        }

        #endregion Event Handlers

        #region Public Methods

        public void PlayMovies(Movie[] movies)
        {
            movieList.Clear();
            EnqueueMovies(movies);
            // Index 0 is the first of the given movies because the list was just cleared.
            StartMovie(0);
        }

        public void EnqueueMovies(Movie[] movies)
        {
            foreach (Movie movie in movies)
            {
                MovieListItem item = movieList.AddMovie(movie);
                // The lambda captures this item, so a double-click plays it at whatever position
                // it holds at that moment.
                item.MouseDoubleClick += (s, e) => StartMovie(item);
            }
        }

        public void RemoveMovie(Movie movie) => movieList.RemoveMovie(movie);

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Finds the item's current index by a linear scan and starts that index. If the item is no
        /// longer in the list, nothing happens.
        /// </summary>
        private void StartMovie(MovieListItem item)
        {
            int i = 0;
            foreach (MovieListItem mli in movieList.listView.Items.Cast<MovieListItem>())
            {
                if (mli == item)
                {
                    StartMovie(i);
                    return;
                }
                i++;
            }
        }

        /// <summary>
        /// Waits on one player process on its own thread and then does the after-exit work.
        /// </summary>
        private class WaiterThread
        {
            private readonly MovieListItem movieItem;
            private readonly Process process;
            private readonly PlaylistDialog dialog;

            internal WaiterThread(MovieListItem movieItem, Process process, PlaylistDialog dialog)
            {
                this.movieItem = movieItem;
                this.process = process;
                this.dialog = dialog;
            }

            internal void Run()
            {
                process.WaitForExit();
                lock (dialog.playingMovies) dialog.playingMovies.Remove(movieItem.Movie);
                process.Dispose();
                // UI elements may only be changed on their dispatcher thread, so these updates go
                // through Invoke.
                movieItem.Dispatcher.Invoke(new System.Action(() => movieItem.Bold = false));
                dialog.Dispatcher.Invoke(new System.Action(() =>
                {
                    if(dialog.currentMovie == movieItem.Movie)
                    {
                        int i = 0;
                        foreach(MovieListItem mli in dialog.movieList.listView.Items.Cast<MovieListItem>())
                        {
                            if(mli == movieItem)
                            {
                                // Example: with 3 items and the finished one at index 2, 3 > 3 is
                                // false, so playback stops. With 4 items, index 3 starts.
                                if (dialog.movieList.listView.Items.Count > i + 1) dialog.StartMovie(i + 1);
                                return;
                            }
                            i++;
                        }
                    }
                }));
            }
        }

        private void StartMovie(int index)
        {
            foreach (MovieListItem mli in movieList.listView.Items.Cast<MovieListItem>())
            {
                // Clearing every bold flag first keeps only the new item bold.
                if (mli.Bold) mli.Bold = false;
            }
            var item = (MovieListItem)movieList.listView.Items[index];
            var movie = item.Movie;
            currentMovie = movie;
            item.Bold = true;
            // VLC is used only if VLCLocation is set and a trimmed, non-empty entry of the
            // semicolon-separated VLCFiles list, converted by FindFilesPatternToRegex, matches the
            // file name. For example, "*.mkv; *.avi" gives two patterns.
            bool useVlc = !string.IsNullOrEmpty(Properties.Settings.Default.VLCLocation) &&
                          Properties.Settings.Default.VLCFiles
                                    .Split(';')
                                    .Select(s => s.Trim())
                                    .Any(s => s.Length > 0 && FindFilesPatternToRegex
                                                                .Convert(s)
                                                                .IsMatch(movie.MovieFile.Name));
            ProcessStartInfo pi;
            if (useVlc)
            {
                pi = new ProcessStartInfo(Properties.Settings.Default.VLCLocation,
                                          string.Join(" ", ForCommandLine(movie.MovieFile.FullName),"--play-and-exit", "--fullscreen"));
            }
            else
            {
                // Without VLC, the shell opens the file with its associated program.
                pi = new ProcessStartInfo(movie.MovieFile.FullName) { UseShellExecute = true };
            }
            Process process;
            try
            {
                process = Process.Start(pi);
            }
            catch (Win32Exception ex)
            {
                // A missing movie file or player is reported, and nothing plays.
                MessageBox.Show(ex.Message);
                return;
            }
            // Process.Start returns null when no new process was started, so there is nothing to
            // wait on.
            if (process == null) return;
            lock (playingMovies) playingMovies[movie] = process;
            var tw = new WaiterThread(item, process, this);
            // A background thread does not keep the application alive while a player is still
            // running.
            new Thread(tw.Run) { IsBackground = true }.Start();
        }

        /// <summary>
        /// Wraps the argument in quotes and doubles inner quotes. For example, a"b becomes "a""b".
        /// </summary>
        private static string ForCommandLine(string argument) =>
            $"\"{argument.Replace("\"", "\"\"")}\"";

        /// <summary>
        /// Cancelling the close and hiding the window keeps the shared instance usable.
        /// </summary>
        private void ClosingHandler(object sender, CancelEventArgs e)
        {
            if (allowClose) return;
            Hide();
            e.Cancel = true;
        }

        public void RealClose()
        {
            // Set first so that ClosingHandler lets this close go through.
            allowClose = true;
            Close();
        }

        private void RemoveButtonClick(object sender, RoutedEventArgs e)
        {
            // The selection is read into an array before any items are removed.
            MovieListItem[] selected = movieList.SelectedItems;
            foreach (MovieListItem item in selected)
            {
                movieList.RemoveItem(item);
            }
        }

        private void PlayButtonClicked(object sender, RoutedEventArgs e)
        {
            StartMovie(movieList.SelectedItems[0]);
        }

        #endregion Private Methods
    }
}
