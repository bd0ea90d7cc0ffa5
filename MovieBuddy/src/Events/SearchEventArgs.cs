/*
 * Carries the new search query to whoever handles a search change.
 */
using System;
using MovieModel.Search;

namespace MovieBuddy.Events;

public class SearchEventArgs : EventArgs
{
    public SearchQuery NewSearchValue { get; set; }
}
