using KewlStuff.Extensions;
using MovieModel.Model;
using MovieModel.Model.Common;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;

namespace MovieBuddy.Helpers {
	internal static class MovieConstants {
		public static string[] MovieExtensions { get { return new string[]{"iso", "mpeg", "mpg", "mp4", "wmv", "avi", "mov", "ogg"}; } }
	}

	/// <summary>
	/// Runs a background thread that scans DetectVideoFolder and its subfolders every 10 seconds
	/// and adds each unseen video file as a new movie to the manager.
	/// </summary>
	public class MovieDetector : IShutdownListener {
		private readonly Thread detectVideoThread;
		private readonly Manager manager;

		private string _detectVideoFolder;
		public string DetectVideoFolder {
			get { return _detectVideoFolder; }
			set { _detectVideoFolder = value; }
		}

		/// <summary>
		/// Full paths of files already in the catalog; filled from manager.Movies at start and kept
		/// in step by the added/removed handlers. Read by the detector thread, so used under its lock.
		/// </summary>
		private readonly HashSet<string> usedMovieFiles = new HashSet<string>();
		/// <summary>
		/// The thread that made the detector, which uses the manager; found movies are added there.
		/// </summary>
		private readonly SynchronizationContext owner = SynchronizationContext.Current ?? new SynchronizationContext();
		private volatile bool shutdown = false;
		
		public MovieDetector(Manager manager) {
			this.manager = manager;

			foreach (var x in manager.Movies) {
				usedMovieFiles.Add(x.Value.MovieFile.FullName);
			}

			manager.MovieAdded += ManagerMovieAdded;
			manager.MovieRemoved += ManagerMovieRemoved;

			// The thread starts inside the constructor, so the event handlers above are attached
			// before the first pass can add movies.
			detectVideoThread = new Thread(DetectVideos);
			detectVideoThread.Start();
		}

		/// <summary>
		/// A path is only released when no other remaining movie points at the same file, so shared
		/// files are not detected again.
		/// </summary>
		private void ManagerMovieRemoved(object sender, ItemRemovedEventArgs<Movie> e) {
			//Make sure no other using it at the moment
			foreach (var movie in manager.Movies.Values) {
				if (!ReferenceEquals(movie, e.RemovedItem)) {
					if (movie.MovieFile.FullName == e.RemovedItem.MovieFile.FullName) {
						return; //Movie file still used by another movie.
					}
				}
			}

			lock (usedMovieFiles) usedMovieFiles.Remove(e.RemovedItem.MovieFile.FullName);
		}

		private void ManagerMovieAdded(object sender, ItemAddedEventArgs<Movie> e) {
			lock (usedMovieFiles) usedMovieFiles.Add(e.AddedItem.MovieFile.FullName);
		}

		internal static string GetMovieTitleFromFile(FileInfo file) {
			// Cuts the extension off before cleaning, so "the_matrix.avi" becomes "The Matrix".
			return CleanMovieTitle(file.Name.Remove(file.Name.Length - file.Extension.Length));
		}

		/// <summary>
		/// Words of two or more letters written wholly in upper or lower case are capitalized,
		/// "HELLO" gives "Hello"; mixed-case words and single letters stay as they are.
		/// </summary>
		public static string CleanMovieTitle(string title) {
			//replace _ with " "
			title = title.Replace('_', ' ');

			//replace all segments that are WORDS in all UPPERCASE or lowercase with capitalized version.
			var uppercaseWord = new Regex(@"^([A-Z])([A-Z:;]+)$");
			var lowercaseWord = new Regex(@"^([a-z])([a-z:;]+)$");
			Regex[] checkers = {uppercaseWord, lowercaseWord};

			var pieces = title.Split(' ');
			for (int i = 0; i < pieces.Length; i++) {
				foreach (var c in checkers) {
					var match = c.Match(pieces[i]);
					if (match.Success) {
						pieces[i] = pieces[i].Substring(0, 1).ToUpper() + pieces[i].Substring(1).ToLower();
					}
				}
			}

			return pieces.JoinString(" ");
		}

		private void DetectVideos() {
			while (!shutdown) {
				try {
					if (!string.IsNullOrEmpty(DetectVideoFolder)) {
						DetectionPass(DetectVideoFolder);
					}

					// Interrupt wakes this sleep early so Shutdown does not wait out the 10
					// seconds.
					Thread.Sleep(10000);
				} catch (ThreadInterruptedException) {
				}
			}
		}
	
		public void DetectionPass(string dir) {
			IEnumerable<string> files;
			try {
				files = Directory.EnumerateFiles(dir);
			} catch (Exception e) when (e is IOException || e is UnauthorizedAccessException) {
				// A missing or unreadable folder is skipped, so the detector thread goes on.
				return;
			}

			var validExtensions = new HashSet<string>();
			foreach (var e in MovieConstants.MovieExtensions)
				validExtensions.Add(e.ToLower());

			foreach (var file in files) {
				var wholePath = Path.Combine(dir, file);

				bool used;
				lock (usedMovieFiles) used = usedMovieFiles.Contains(wholePath);
				if (used) {
					continue;
				} else {
					var fileInfo = new FileInfo(file);
					//Movie not used yet, add it?
					if (fileInfo.Extension.Length > 0 && validExtensions.Contains(fileInfo.Extension.Substring(1).ToLower())) {
						//we got a movie file, woo!
						var m = Movie.CreateNewMovie(GetMovieTitleFromFile(fileInfo));
						// Attaching fileInfo here is what lets the MovieAdded handler record the
						// path once AddMovie runs. It runs on the owner thread, and this pass waits for it.
						m.Update(m.Name, null, null, null, null, null, new Tag[] { }, new Company[] { }, new MoviePart[] { }, fileInfo);
						owner.Send(_ => manager.AddMovie(m), null);
					}
				}
			}

			var directories = Directory.EnumerateDirectories(dir);
			foreach (var directory in directories) {
				// Recursion walks the whole tree, one level per call.
				DetectionPass(directory);
			}
		}

		public void Shutdown() {
			shutdown = true;
			detectVideoThread.Interrupt();
		}
	}
}
