using System;
using System.IO;
using MovieModel.Common;
using MovieModel.FileSystem;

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
