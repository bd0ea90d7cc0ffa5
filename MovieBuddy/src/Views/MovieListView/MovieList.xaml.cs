/*
 * A list control that shows movies as MovieListItem rows and raises its own SelectionChanged when
 * the inner list's selection changes. Movies replaces the contents by merging a name-sorted input
 * into the rows already shown, so matching rows stay in place. AddMovie inserts one row by the
 * OrderSelector key, and setting OrderSelector re-sorts the rows already shown. The name merge
 * assumes the rows are in name order, which holds while OrderSelector keeps its constructor
 * default of Name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MovieBuddy.Events;
using MovieBuddy.Views.ItemListView;
using MovieModel.Model;
using MovieModel.Search;
using System.Windows.Controls;
using UserControl = System.Windows.Controls.UserControl;

namespace MovieBuddy.Views.MovieListView;

public partial class MovieList : UserControl, ISearchAcceptor
{
    public MovieList()
    {
        InitializeComponent();
        // Default ordering is by name, so AddMovie places new rows in the same order the Movies
        // merge expects.
        orderSelector = m => m.Name;
        listView.SelectionChanged += ListViewSelectionChanged;
    }

    private void ListViewSelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        SelectionChanged?.Invoke(this, e);
    }

    public event EventHandler<SelectionChangedEventArgs>? SelectionChanged;

    public MovieListItem[] SelectedItems => listView.SelectedItems.Cast<MovieListItem>().ToArray();
    public Movie[] SelectedMovies => listView.SelectedItems.Cast<MovieListItem>().Select(m => m.Movie).ToArray();

    public Movie? SelectedMovie
    {
        get => ((MovieListItem?)listView.SelectedItem)?.Movie;
        set
        {
            // Matches on Id rather than on the instance, so an equal movie from another load still
            // selects its row; if no row matches, the selection stays as it was.
            for (int i = 0; i < listView.Items.Count; i++)
                if (((MovieListItem)listView.Items[i]).Movie.Id == value!.Id)
                {
                    listView.SelectedIndex = i;
                    return;
                }
        }
    }

    private Func<Movie, IComparable>? orderSelector;
    public IEnumerable<Movie> Movies
    {
        get => listView.Items.Cast<MovieListItem>().Select(i => i.Movie);
        set
        {
            // The merge walks both lists in the same case-insensitive name order; the existing
            // rows must already be sorted this way.
            List<Movie> movies = value.OrderBy(i => i.Name, StringComparer.CurrentCultureIgnoreCase).ToList();
            int ourIndex = 0, movIndex = 0;
            // Example: rows [Alien, Brazil] and input [Brazil, Cars]. Brazil sorts after Alien, so
            // Alien is removed. Brazil equals Brazil, so both indexes advance. The rows are then
            // used up, so Cars is appended, giving [Brazil, Cars].
            while (movIndex < movies.Count || ourIndex < listView.Items.Count)
            {
                MovieListItem? ourItem = (ourIndex >= listView.Items.Count ? null : (MovieListItem?)listView.Items[ourIndex]);
                Movie? theirItem = movIndex >= movies.Count ? null : movies[movIndex];
                // Input is used up, so each remaining row is removed without advancing ourIndex.
                if (theirItem == null)
                {
                    listView.Items.RemoveAt(ourIndex);
                    continue;
                }

                if (ourItem == null)
                {
                    listView.Items.Add(new MovieListItem(theirItem));
                    movIndex++;
                    ourIndex++;
                    continue;
                }

                var cmp = string.Compare(theirItem.Name, ourItem.Movie.Name,
                    StringComparison.CurrentCultureIgnoreCase);
                if (cmp < 0)
                {
                    listView.Items.Insert(ourIndex, new MovieListItem(theirItem));
                    ourIndex++;
                    movIndex++;
                    continue;
                }

                // The shown row sorts before the next input name, so it is not in the input and is
                // dropped.
                if (cmp > 0)
                {
                    listView.Items.RemoveAt(ourIndex);
                    continue;
                }
                // Equal names keep the existing row and its control.
                ourIndex++;
                movIndex++;
            }
        }
    }

    public MovieListItem AddMovie(Movie movie)
    {
        int index = 0;
        // With no selector the movie is appended; otherwise it goes before the first row whose key
        // is equal or greater. For example, keys [A, C] and new key B give index 1.
        if (OrderSelector == null)
            index = listView.Items.Count;
        else
            foreach (MovieListItem otherMovie in listView.Items)
            {
                if (OrderSelector!(otherMovie.Movie).CompareTo(OrderSelector(movie)) >= 0)
                    break;
                index++;
            }

        MovieListItem item = new MovieListItem(movie);
        listView.Items.Insert(index, item);
        return item;
    }

    public void Clear()
    {
        listView.Items.Clear();
    }

    public void RemoveMovie(Movie movie)
    {
        // Matches are gathered first so that listView.Items is not changed while it is being
        // enumerated.
        List<MovieListItem> toRemove = new();
        foreach (MovieListItem m in listView.Items)
            if (m.Movie == movie)
            {
                toRemove.Add(m);
            }

        foreach (var m in toRemove)
            listView.Items.Remove(m);
    }

    public void RemoveItem(MovieListItem item)
    {
        listView.Items.Remove(item);
    }

    public Func<Movie, IComparable>? OrderSelector
    {
        get => orderSelector;
        set
        {
            orderSelector = value;
            // OrderBy is a stable sort, so rows with equal keys keep their relative order; a null
            // selector keeps the current order.
            IEnumerable<MovieListItem> items = listView.Items.Cast<MovieListItem>();
            if (value != null)
                items = items.OrderBy(i => value(i.Movie));
            // The sorted list is materialised before Clear, because the query reads the items that
            // Clear removes.
            var sorted = items.ToList();
            listView.Items.Clear();
            foreach (MovieListItem item in sorted)
            {
                listView.Items.Add(item);
            }
        }
    }

    public SearchQuery CurrentSearch { get; set; }
}
