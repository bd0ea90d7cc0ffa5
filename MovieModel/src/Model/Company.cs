/*
 * Defines Company as a plain image item matched only by free-text terms.
 */
using MovieModel.Model.Common;

namespace MovieModel.Model
{
    public class Company : DefaultImageMovieItem<Company>
    {
    }
}
