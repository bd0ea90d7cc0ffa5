/*
 * Tests one detection pass over a folder with its subfolders: each new video file is added as a
 * movie named after its file, and known files, non-video files, a repeated pass and a missing
 * folder add nothing. The result is read back from a reloaded library.
 */
using System;
using System.IO;
using System.Linq;
using MovieBuddy.Helpers;
using MovieModel.Model;
using Xunit;

namespace MovieBuddy.Tests
{
    public class MovieDetectorTests : IDisposable
    {
        private readonly TempLibrary library = new TempLibrary();

        public void Dispose()
        {
            library.Dispose();
        }

        [Fact]
        public void DetectionPassAddsOnlyNewVideosWithCleanTitlesAndSkipsAMissingFolder()
        {
            // Already in the library under its own name, so no pass may add it again.
            var known = library.MakeFile("videos/known.avi");
            var movie = Movie.CreateNewMovie("Known");
            movie.Update("Known", null, null, null, null, null, new Tag[0], new Company[0], new MoviePart[0], known);
            library.Manager.AddMovie(movie);
            var matrix = library.MakeFile("videos/the_matrix.avi");
            var alien = library.MakeFile("videos/ALIEN.MP4");
            var runner = library.MakeFile("videos/sub/blade_runner.mov");
            // Not a video extension, so it must be skipped.
            library.MakeFile("videos/notes.txt");

            var detector = new MovieDetector(library.Manager);
            try
            {
                var folder = Path.Combine(library.Root.FullName, "videos");
                detector.DetectionPass(folder);
                // A second pass must find nothing new.
                detector.DetectionPass(folder);
                // A folder that does not exist must be passed over without an exception.
                detector.DetectionPass(Path.Combine(library.Root.FullName, "gone"));
            }
            finally
            {
                // In finally so the detector is shut down even when a pass throws.
                detector.Shutdown();
            }

            var found = library.Reload().Movies.Values.ToDictionary(m => m.Name, m => m.MovieFile.FullName);
            // Four movies: the known one plus three new videos, none added twice and no text file.
            Assert.Equal(4, found.Count);
            Assert.Equal(known.FullName, found["Known"]);
            // Underscores become spaces and each word is capitalised, so the_matrix gives The
            // Matrix.
            Assert.Equal(matrix.FullName, found["The Matrix"]);
            // An all upper-case name is brought to normal case as well: ALIEN gives Alien.
            Assert.Equal(alien.FullName, found["Alien"]);
            Assert.Equal(runner.FullName, found["Blade Runner"]);
        }
    }
}
