using System.Collections.Generic;
using System.Linq;
using KewlStuff.Extensions;
using MovieModel.Model;

namespace MovieBuddy.MovieUtils
{
    public static class DescriptionUtils
    {
        /// <summary>
        /// Year, runtime and tags on one line, such as "1999, 136 min, Action, Sci-Fi"; missing
        /// fields are left out.
        /// </summary>
        public static string ShortMovieDescription(Movie movie)
        {
            var parts = new List<string>();
            if (movie.Year != null) parts.Add(movie.Year.ToString());
            if (movie.Runtime != null) parts.Add(movie.Runtime + " min");
            parts.AddRange(movie.Tags.Select(t => t.Name));
            return parts.JoinString(", ");
        }
    }
}
