/*
 * A person in the catalogue, with all behaviour from its image-item base.
 */
using MovieModel.Model.Common;

namespace MovieModel.Model
{
    public class Person : DefaultImageMovieItem<Person>
    {
    }
}
