using MovieBuddy.Events;
using MovieModel.Model;

namespace MovieBuddy.Views;

/// <summary>
/// One of the main window's views: the control it shows and where the search goes.
/// </summary>
public interface IMovieBuddyViewController<out T>
{
    T Control { get; }
    void InvokeSearchChanged(SearchEventArgs e);
    ISearchAcceptor SearchAcceptor { get; }
}

public abstract class MovieBuddyViewController<T> : IMovieBuddyViewController<T>
{
    protected MovieBuddyViewController(Manager manager, T control)
    {
        Control = control;
    }

    public T Control { get; }

    public void InvokeSearchChanged(SearchEventArgs e)
    {
        SearchChangedImpl(e);
    }

    protected abstract void SearchChangedImpl(SearchEventArgs e);

    public abstract ISearchAcceptor SearchAcceptor { get; }
}
