/*
 * A base for three-part views in which a list of items of one type filters an embedded movie view.
 * A change of search or item selection passes the search through ApplySelectionFilter to the movie
 * view. A change of search also rebuilds the item list from the items that occur in matching
 * movies.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using MovieModel.Model;
using MovieBuddy.Views.ItemListView;
using System.Windows.Controls;
using MovieBuddy.Events;
using MovieModel.Model.Common;
using MovieModel.Search;

namespace MovieBuddy.Views.TriViews;

public abstract class AbstractTriView<T> : TriView, IMovieBuddyViewController<AbstractTriView<T>>, ISearchAcceptor
    where T : MovieItem<T>, new()
{
    protected readonly ItemList<T> ItemList;
    protected readonly Manager Manager;

    private SearchQuery currentSearch;

    protected AbstractTriView(string typeName, Manager manager) : base(typeName, new ItemList<T>(), manager)
    {
        Manager = manager;
        ItemList = (ItemList<T>)LeftControl;
        // Re-assigning the same search reapplies the selection filter to the movie view; because
        // the value is unchanged, the item list itself is not rebuilt.
        ItemList.SelectionChanged += (s, e) => CurrentSearch = currentSearch;
        // Editing is enabled only while exactly one item is selected.
        ItemList.SelectionChanged += (_, _) => editButton.IsEnabled = ItemList.SelectedItems.Length == 1;
    }

    protected override void ClearSelectionClicked(object? sender, RoutedEventArgs e)
    {
        ItemList.ClearSelection();
    }

    protected abstract SearchQuery ApplySelectionFilter(SearchQuery query);
    protected abstract IEnumerable<T> AllItems { get; }

    protected abstract IEnumerable<T> ItemsInMovies(IEnumerable<Movie> movies);

    public SearchQuery CurrentSearch
    {
        get => currentSearch;
        set
        {
            if (Manager == null)
                return;
            var filtered = ApplySelectionFilter(value);
            // The movie view is updated before the equality check, so a selection change still
            // refreshes the movies.
            movieView.CurrentSearch = filtered;
            if (currentSearch == value) return;
            currentSearch = value;
            // A null or blank search lists every item; otherwise only items occurring in movies
            // that match the search.
            ItemList.Items = currentSearch == null || currentSearch.IsBlank
                ? AllItems
                : ItemsInMovies(Manager.Movies.Values.Where(m => value == null || m.Matches(currentSearch)));
        }
    }

    /// <summary>
    /// Routes a search event into CurrentSearch, which applies the filtering described above.
    /// </summary>
    public void InvokeSearchChanged(SearchEventArgs e)
    {
        CurrentSearch = e.NewSearchValue;
    }
    
    public AbstractTriView<T> Control => this;
    public ISearchAcceptor SearchAcceptor => this;
}
