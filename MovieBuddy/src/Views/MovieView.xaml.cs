/*
 * A movie list paired with a detail panel, filtered by the current search. Selecting movies in the
 * list hands them to the detail panel. The Manager must be set before searches take effect. It
 * fills the list with the matching movies and then keeps the list in step with the manager's add
 * and remove events, applying the same search filter.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using MovieModel.Model.Common;
using MovieModel.Search;
using MovieModel.Model;
using MovieBuddy.Views.MovieListView;

namespace MovieBuddy.Views
{
    /// <summary>
    /// Interaction logic for MovieView.xaml
    /// </summary>
    public partial class MovieView : UserControl, ISearchAcceptor
    {
        private Manager manager;
        private SearchQuery currentSearch;

        public MovieView()
        {
            InitializeComponent();
            movieList1.SelectionChanged += MovieListSelectionChanged;
        }

        void MovieListSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            movieDetailPanel1.Movies = movieList1.SelectedMovies;
        }

        public SearchQuery CurrentSearch
        {
            get { return currentSearch; }
            set
            {
                currentSearch = value;
                // With no manager there is nothing to filter, but the search is still stored so
                // the Manager setter can apply it later.
                if (Manager == null) return;
                movieList1.Movies = Manager.Movies.Values.Where(m => value == null || m.Matches(value));
            }
        }

        public Manager Manager
        {
            get { return manager; }
            set
            {
                // Only one manager is accepted. Assigning the same one again does nothing, and
                // assigning a different one throws.
                if (manager != null && manager != value)
                    throw new Exception("2 managers?  WTF.");
                if (manager != null) return;
                movieDetailPanel1.Manager = value;
                manager = value;
                movieList1.Movies = manager.Movies.Values.Where(m => (CurrentSearch == null || m.Matches(CurrentSearch)));
                manager.MovieAdded += MovieAdded;
                manager.MovieRemoved += MovieRemoved;
            }
        }

        void MovieRemoved(object sender, ItemRemovedEventArgs<Movie> e)
        {
            // Movies outside the search were never listed, so only matching ones are removed. List
            // changes run through the list's Dispatcher so they happen on its thread.
            if (CurrentSearch == null || e.RemovedItem.Matches(CurrentSearch))
                movieList1.Dispatcher.Invoke(delegate { movieList1.RemoveMovie(e.RemovedItem); });
        }
        void MovieAdded(object sender, ItemAddedEventArgs<Movie> e)
        {
            if (CurrentSearch == null || e.AddedItem.Matches(CurrentSearch))
                movieList1.Dispatcher.Invoke(() => movieList1.AddMovie(e.AddedItem));
        }
    }

}
