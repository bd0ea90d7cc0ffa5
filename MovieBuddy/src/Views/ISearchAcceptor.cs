using MovieModel.Search;

namespace MovieBuddy.Views;

/// <summary>
/// A view whose content follows the current search.
/// </summary>
public interface ISearchAcceptor
{
    SearchQuery CurrentSearch { get; set; }
}
