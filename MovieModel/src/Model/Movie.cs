using System.Collections.Generic;
using System.IO;
using System.Linq;
using KewlStuff.Extensions;
using MovieModel.Model.Common;
using MovieModel.Search;

namespace MovieModel.Model
{
    public class Movie : ImageMovieItem<Movie>
    {
        public FileInfo MovieFile { get; internal set; }
        public int? Runtime { get; internal set; }
        public int? Year { get; internal set; }
        public string Description { get; internal set; }
        public IEnumerable<Tag> Tags { get; internal set; } = new Tag[0];
        public IEnumerable<Company> Companies { get; internal set; } = new Company[0];
        public IEnumerable<MoviePart> People { get; internal set; } = new MoviePart[0];

        /// <summary>
        /// The movie has Id 0 until the manager adds it.
        /// </summary>
        public static Movie CreateNewMovie(string name)
        {
            return new Movie {Name = name};
        }

        /// <summary>
        /// Fires ItemUpdated once, after every field is set.
        /// </summary>
        public void Update(string name, string thumbnailLocation, string imageLocation, int? year, int? runtime,
            string description, IEnumerable<Tag> tags, IEnumerable<Company> companies, IEnumerable<MoviePart> people,
            FileInfo movieFile)
        {
            Name = name;
            ThumbnailLocation = thumbnailLocation;
            ImageLocation = imageLocation;
            Year = year;
            Runtime = runtime;
            Description = description;
            Tags = tags;
            Companies = companies;
            People = people;
            MovieFile = movieFile;
            InvokeItemUpdated();
        }

        /// <summary>
        /// Free terms (any one of them) are looked for in the description and the names of the
        /// movie's tags, people and companies; every queried tag and person must be in the movie.
        /// </summary>
        protected override bool SubMatches(SearchQuery query)
        {
            if (query.Free != null && query.Free.Any() && !query.Free.Any(FreeTermMatches))
                return false;
            if (query.Tags != null && !query.Tags.All(t => Tags.Contains(t)))
                return false;
            if (query.People != null && !query.People.All(p => People.Any(mp => mp.Person == p)))
                return false;
            return true;
        }

        private bool FreeTermMatches(string free)
        {
            return (Description != null && Description.ContainsIgnoreCase(free)) ||
                   Tags.Any(t => t.Name.ContainsIgnoreCase(free)) ||
                   People.Any(p => p.Person.Name.ContainsIgnoreCase(free)) ||
                   Companies.Any(c => c.Name.ContainsIgnoreCase(free));
        }
    }
}
