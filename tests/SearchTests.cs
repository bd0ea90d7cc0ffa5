using System;
using System.Linq;
using MovieModel.Model;
using MovieModel.Search;
using Xunit;

namespace MovieBuddy.Tests
{
    public class SearchTests : IDisposable
    {
        private readonly TempLibrary library = new TempLibrary();
        private readonly Movie matrix;
        private readonly Movie alien;

        public SearchTests()
        {
            matrix = Add("The Matrix", "A hacker learns the truth", "Sci-Fi", "Keanu Reeves");
            alien = Add("Alien", "Nostromo crew", "Horror", "Sigourney Weaver");
        }

        public void Dispose()
        {
            library.Dispose();
        }

        private Movie Add(string name, string description, string tag, string person)
        {
            var manager = library.Manager;
            var movie = Movie.CreateNewMovie(name);
            var people = manager.GetAndAddPeople(new[] { Tuple.Create<int?, string>(null, person) })
                .Select(p => new MoviePart(p, Role.Actor, movie)).ToList();
            movie.Update(name, null, null, null, null, description,
                manager.GetAndAddTags(new[] { Tuple.Create<int?, string>(null, tag) }), new Company[0], people,
                library.MakeFile(name + ".avi"));
            manager.AddMovie(movie);
            return movie;
        }

        private Movie[] Find(SearchQuery query)
        {
            return library.Manager.Movies.Values.Where(m => m.Matches(query)).ToArray();
        }

        private Movie[] FindFree(string term)
        {
            return Find(new SearchQuery { Free = new[] { term } });
        }

        [Fact]
        public void FreeTermsMatchNameDescriptionAndPeople()
        {
            Assert.Equal(new[] { matrix }, FindFree("matrix"));
            Assert.Equal(new[] { alien }, FindFree("NOSTROMO"));
            Assert.Equal(new[] { alien }, FindFree("weaver"));
            Assert.Equal(new[] { matrix }, FindFree("sci-fi"));
            Assert.Empty(FindFree("Godfather"));
        }

        [Fact]
        public void TagAndPersonFiltersNarrowTheMovies()
        {
            var horror = library.Manager.Tags.Values.Single(t => t.Name == "Horror");
            var keanu = library.Manager.People.Values.Single(p => p.Name == "Keanu Reeves");
            Assert.Equal(new[] { alien }, Find(new SearchQuery { Tags = new[] { horror } }));
            Assert.Equal(new[] { matrix }, Find(new SearchQuery { People = new[] { keanu } }));
            Assert.Empty(Find(new SearchQuery { Tags = new[] { horror }, People = new[] { keanu } }));
            Assert.Empty(Find(new SearchQuery { Free = new[] { "truth" }, Tags = new[] { horror } }));
        }

        [Fact]
        public void BlankQueryMatchesEveryMovie()
        {
            Assert.True(new SearchQuery().IsBlank);
            Assert.Equal(2, Find(new SearchQuery()).Length);
        }
    }
}
