/*
 * Declares an abstract MovieItem subclass that adds no members of its own.
 */
namespace MovieModel.Model.Common
{
    public abstract class MovieItemContracts : MovieItem
    {
    }
}
