using MovieModel.Search;

namespace MovieModel.Model.Common
{
    /// <summary>
    /// The non-generic base of every catalogue item, for code that handles items of any kind.
    /// </summary>
    public abstract class MovieItem
    {
        public int Id { get; internal set; }

        public string Name { get; internal set; }

        public abstract bool Matches(SearchQuery query);
    }
}
