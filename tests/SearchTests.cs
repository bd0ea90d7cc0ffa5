/*
 * Tests movie search on a two-movie library built in the constructor. They check free terms
 * matched without regard to case, tag and person filters, how these parts combine, and a blank
 * query.
 */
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
        /// <summary>
        /// Rebuilt for every test, since xUnit makes a new instance each time.
        /// </summary>
        private readonly Movie matrix;
        private readonly Movie alien;

        public SearchTests()
        {
            matrix = library.AddMovie("The Matrix", "A hacker learns the truth", new[] { "Sci-Fi" }, new[] { "Keanu Reeves" }, new string[0]);
            alien = library.AddMovie("Alien", "Nostromo crew", new[] { "Horror" }, new[] { "Sigourney Weaver" }, new string[0]);
        }

        public void Dispose()
        {
            library.Dispose();
        }

        private Movie[] Find(SearchQuery query)
        {
            // Runs a query the way callers do, through Matches on each movie in the manager.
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
            // Upper-case input still matches, because terms are compared ignoring case.
            Assert.Equal(new[] { alien }, FindFree("NOSTROMO"));
            Assert.Equal(new[] { alien }, FindFree("weaver"));
            // Found through the tag's name, not through the description.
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
            // Every part must hold at once: no movie has both this tag and this person.
            Assert.Empty(Find(new SearchQuery { Tags = new[] { horror }, People = new[] { keanu } }));
            // The free term matches the other movie, but the tag filter rules it out, so free
            // terms and tags combine with AND.
            Assert.Empty(Find(new SearchQuery { Free = new[] { "truth" }, Tags = new[] { horror } }));
        }

        [Fact]
        public void BlankQueryMatchesEveryMovie()
        {
            Assert.True(new SearchQuery().IsBlank);
            // A blank query passes every filter, so both movies are found.
            Assert.Equal(2, Find(new SearchQuery()).Length);
        }
    }
}
