/*
 * Tests how the catalogue is saved and loaded, each on its own TempLibrary that is disposed
 * afterwards, checking saved state by reloading the library. They cover an empty library, a broken
 * or missing tags file, refusing to initialise over an existing library, round trips of added,
 * edited and deleted movies, and importing a picture with its thumbnail.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using MovieModel.Common;
using MovieModel.FileSystem;
using MovieModel.Model;
using Xunit;

namespace MovieBuddy.Tests
{
    public class LibraryTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new class instance for each test, so every test gets its own library.
        /// </summary>
        private readonly TempLibrary library = new TempLibrary();

        public void Dispose()
        {
            library.Dispose();
        }

        [Fact]
        public void NewLibraryLoadsEmpty()
        {
            var manager = library.Reload();
            Assert.Empty(manager.Movies);
            Assert.Empty(manager.Tags);
            Assert.Empty(manager.People);
            Assert.Empty(manager.Companies);
        }

        [Fact]
        public void LoadNamesAMissingOrMalformedFile()
        {
            var tags = Path.Combine(library.Manager.Directory.FullName, "tags.json");
            // An unclosed array makes the tags file malformed JSON.
            File.WriteAllText(tags, "{\"tags\": [");
            var malformed = Assert.Throws<UserFriendlyException>(() => library.Reload());
            Assert.Contains("Malformed tags", malformed.Message);

            File.Delete(tags);
            // With the file gone, the error has to name the missing file instead.
            var missing = Assert.Throws<UserFriendlyException>(() => library.Reload());
            Assert.Contains("tags.json", missing.Message);
        }

        [Fact]
        public void InitializeStorageRefusesAnExistingFolder()
        {
            // The library already exists, so a second initialisation must fail and leave
            // movies.json in place.
            Assert.ThrowsAny<Exception>(() => library.Manager.InitializeStorage());
            Assert.True(File.Exists(Path.Combine(library.Manager.Directory.FullName, "movies.json")));
        }

        [Fact]
        public void AddedMovieIsOnDiskWithItsFields()
        {
            var manager = library.Manager;
            // Added first so the next call can refer to it by Id while also asking for a tag that
            // is new.
            var existing = manager.GetAndAddTags(new[] { TempLibrary.New("Sci-Fi") }).Single();
            var movie = Movie.CreateNewMovie("The Matrix");
            var tags = manager.GetAndAddTags(new[] { Tuple.Create<int?, string>(existing.Id, "Sci-Fi"), TempLibrary.New("Action") });
            // The parts refer to the movie before it is added, while its Id is still 0.
            var people = manager.GetAndAddPeople(new[] { TempLibrary.New("Keanu Reeves") }).Select(p => new MoviePart(p, Role.Actor, movie));
            var companies = manager.GetAndAddCompanies(new[] { TempLibrary.New("Warner") });
            var file = library.MakeFile("matrix.avi");
            movie.Update("The Matrix", null, null, 1999, 136, "Red pill", tags, companies, people, file);
            manager.AddMovie(movie);

            // The Id assigned by AddMovie must survive the reload.
            var loaded = library.Reload().Movies.Values.Single();
            Assert.Equal(movie.Id, loaded.Id);
            Assert.Equal("The Matrix", loaded.Name);
            Assert.Equal(1999, loaded.Year);
            Assert.Equal(136, loaded.Runtime);
            Assert.Equal("Red pill", loaded.Description);
            Assert.Equal(file.FullName, loaded.MovieFile.FullName);
            // Tag order is kept, with the existing tag first.
            Assert.Equal(new[] { "Sci-Fi", "Action" }, loaded.Tags.Select(t => t.Name));
            var part = loaded.People.Single();
            Assert.Equal("Keanu Reeves", part.Person.Name);
            Assert.Equal(Role.Actor, part.Role);
            Assert.Equal("Warner", loaded.Companies.Single().Name);
        }

        [Fact]
        public void EditsAreOnDiskAfterReload()
        {
            var movie = library.AddMovie("Alien", "In space", new[] { "Horror" }, new[] { "Sigourney" }, new string[0]);
            // For tags, Update takes the image path before the thumbnail path, as the asserts
            // below show; Movie.Update takes them the other way round.
            library.Manager.Tags.Values.Single().Update("Scary", "tag.jpg", "tag_thumb.jpg");
            library.Manager.People.Values.Single().Update("Sigourney Weaver", null, null);
            // Passing null for runtime and description clears them, which the reload confirms.
            movie.Update("Aliens", null, null, 1986, null, null, movie.Tags, movie.Companies, movie.People, movie.MovieFile);

            var reloaded = library.Reload();
            var tag = reloaded.Tags.Values.Single();
            Assert.Equal("Scary", tag.Name);
            Assert.Equal("tag.jpg", tag.ImageLocation);
            Assert.Equal("tag_thumb.jpg", tag.ThumbnailLocation);
            Assert.Equal("Sigourney Weaver", reloaded.People.Values.Single().Name);
            var loaded = reloaded.Movies.Values.Single();
            Assert.Equal("Aliens", loaded.Name);
            Assert.Equal(1986, loaded.Year);
            Assert.Null(loaded.Runtime);
            Assert.Null(loaded.Description);
        }

        [Fact]
        public void DeletedMovieIsGoneAfterReload()
        {
            var movie = library.AddMovie("Alien", null, new string[0], new string[0], new string[0]);
            Movie removed = null;
            // Records the movie that the removal event carries.
            library.Manager.MovieRemoved += (s, e) => removed = e.RemovedItem;

            library.Manager.DeleteMovie(movie);

            // Same, not just equal: the event hands out the very object that was deleted.
            Assert.Same(movie, removed);
            Assert.Empty(library.Reload().Movies);
        }

        [Fact]
        public void ImportedImageGetsAThumbnailKeepsOtherItemsPicturesAndIsCopiedOnce()
        {
            var manager = library.Manager;
            var picture = Path.Combine(library.Root.FullName, "cover.png");
            // A 200 by 100 picture, so the thumbnail's width shows whether the aspect ratio is
            // kept.
            using (var bitmap = new Bitmap(200, 100))
                bitmap.Save(picture, ImageFormat.Png);

            var request = new Manager.ThumbnailRequest(null, 61);
            // After ImportFile, request.File holds the thumbnail that was made.
            var copy = manager.ImportFile(new FileInfo(picture), request);

            Assert.Equal(manager.ImageDirectory.FullName, copy.Directory.FullName);
            Assert.True(File.Exists(copy.FullName));
            Assert.Equal(manager.ImageDirectory.FullName, request.File.Directory.FullName);
            using (var thumb = Image.FromFile(request.File.FullName))
            {
                Assert.Equal(61, thumb.Height);
                // Keeping the 2:1 ratio at 61 high gives 200 / 100 × 61 = 122 wide.
                Assert.Equal(122, thumb.Width);
            }

            var tag = manager.GetAndAddTags(new[] { TempLibrary.New("Drama") }).Single();
            // The tag now uses both files, so a later import must not delete them.
            tag.Update("Drama", copy.FullName, request.File.FullName);
            var again = new Manager.ThumbnailRequest(null, 61);
            // Importing a file already in the image folder gives back its own path instead of a
            // second copy.
            Assert.Equal(copy.FullName, manager.ImportFile(copy, again).FullName);

            // Both earlier files survive the second import because the tag uses them, and the new
            // thumbnail exists too.
            Assert.True(File.Exists(copy.FullName));
            Assert.True(File.Exists(request.File.FullName));
            Assert.True(File.Exists(again.File.FullName));
        }
    }
}
