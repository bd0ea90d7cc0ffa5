/*
 * Connects the movie view to a main-window view slot: it gives the view the manager and hands each
 * new search query straight to the view, which also serves as the search acceptor.
 */
using MovieModel.Model;
using System.Windows;
using System.Windows.Controls;
using MovieBuddy.Events;
using MovieModel.Search;

namespace MovieBuddy.Views;

public class MovieViewController : MovieBuddyViewController<MovieView>
{
    public MovieViewController(Manager manager, MovieView control) : base(manager, control)
    {
        control.Manager = manager;
    }

    protected override void SearchChangedImpl(SearchEventArgs e)
    {
        Control.CurrentSearch = e.NewSearchValue;
    }

    public override ISearchAcceptor? SearchAcceptor => Control;
}
