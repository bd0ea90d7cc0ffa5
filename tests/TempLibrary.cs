using System;
using System.IO;
using System.Linq;
using MovieModel.Common;
using MovieModel.FileSystem;
using MovieModel.Model;

namespace MovieBuddy.Tests
{
    /// <summary>
    /// A new library in a temporary folder, deleted on Dispose.
    /// </summary>
    public sealed class TempLibrary : IDisposable
    {
        public readonly DirectoryInfo Root = new DirectoryInfo(Path.Combine(Path.GetTempPath(), "mb-" + Guid.NewGuid()));
        public readonly FileSystemManager Manager;

        public TempLibrary()
        {
            Root.Create();
            Manager = new FileSystemManager(new DirectoryInfo(Path.Combine(Root.FullName, "library")));
            Manager.InitializeStorage();
            Manager.Load(new ProgressWatcher());
        }

        public FileSystemManager Reload()
        {
            var manager = new FileSystemManager(Manager.Directory);
            manager.Load(new ProgressWatcher());
            return manager;
        }

        /// <summary>
        /// A tag, person or company by name alone, made new by GetAndAdd*.
        /// </summary>
        public static Tuple<int?, string> New(string name)
        {
            return Tuple.Create<int?, string>(null, name);
        }

        /// <summary>
        /// Adds a movie the way the New Movie dialog does, with new tags, people and companies.
        /// </summary>
        public Movie AddMovie(string name, string description, string[] tags, string[] people, string[] companies)
        {
            var movie = Movie.CreateNewMovie(name);
            var parts = Manager.GetAndAddPeople(people.Select(New)).Select(p => new MoviePart(p, Role.Actor, movie)).ToList();
            movie.Update(name, null, null, 1999, 136, description, Manager.GetAndAddTags(tags.Select(New)),
                Manager.GetAndAddCompanies(companies.Select(New)), parts, MakeFile(name + ".avi"));
            Manager.AddMovie(movie);
            return movie;
        }

        public FileInfo MakeFile(string relativePath)
        {
            var file = new FileInfo(Path.Combine(Root.FullName, relativePath));
            file.Directory.Create();
            File.WriteAllText(file.FullName, "x");
            return file;
        }

        public void Dispose()
        {
            Root.Delete(true);
        }
    }
}
