/*
 * Base class that keeps the four item dictionaries and leaves storage to subclasses. Adding,
 * deleting or changing an item calls the matching Save method, so storage stays in step with
 * memory. Change events are wired through the protected Updated handlers. The GetAndAdd methods
 * turn (id, name) pairs into items, creating the ones without an id.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using MovieModel.Common;
using MovieModel.Model.Common;

namespace MovieModel.Model {
public abstract class Manager {

	/// <summary>
	/// Asks ImportFile for one thumbnail; ImportFile sets File once the thumbnail is written.
	/// </summary>
	public class ThumbnailRequest {
		private int? _width;
		public int? Width {
			get {return _width;}
			set {_width = value;}
		}
		private int? _height;
		public int? Height {
			get {return _height;}
			set {_height = value;}
		}
		private FileInfo _file;
		public FileInfo File {
			get {return _file;}
			set {_file = value;}
		}
		
		/// <summary>
		/// At least one dimension is required, because ImportFile computes the other from the image
		/// ratio.
		/// </summary>
		public ThumbnailRequest(int? width, int? height) {
			if (width == null && height == null) throw new Exception("Width or Height must be non-null");
			Width = width;
			Height = height;
		}
	}
	
	/// <summary>
	/// Keyed by item Id; ids start at 1, and 0 marks an item that has not been added.
	/// </summary>
	public virtual IDictionary<int, Movie> Movies {get; protected set;}
	public virtual IDictionary<int, Person> People {get; protected set;}
	public virtual IDictionary<int, Company> Companies {get; protected set;}
	public virtual IDictionary<int, Tag> Tags {get; protected set;}

	public event EventHandler<ItemAddedEventArgs<Movie>> MovieAdded;
	public event EventHandler<ItemRemovedEventArgs<Movie>> MovieRemoved;
	public event EventHandler<ItemAddedEventArgs<Tag>> TagAdded;
	public event EventHandler<ItemAddedEventArgs<Person>> PersonAdded;
	public event EventHandler<ItemAddedEventArgs<Company>> CompanyAdded;
	public abstract void InitializeStorage();
	public abstract void Load(ProgressWatcher progress);
	public abstract void SaveMovies();
	public abstract void SaveTags();
	public abstract void SaveCompanies();
	public abstract void SavePeople();
	public abstract FileInfo ImportFile(FileInfo imageFile, params ThumbnailRequest[] thumbnails);
	
	public void AddMovie(Movie movie) {
		if (movie.Id != 0) throw new Exception("Cannot add a movie with a non-zero Id");
		// The movie is saved before the handler is attached and MovieAdded is raised.
		movie.Id = NextId(Movies.Values);
		Movies[movie.Id] = movie;
		SaveMovies();
		movie.ItemUpdated += MovieUpdated;
		if (MovieAdded != null) MovieAdded(this, new ItemAddedEventArgs<Movie>(movie));
	}

	public void DeleteMovie(Movie movie) {
		if (movie.Id == 0) throw new Exception("Cannot delete a movie with a zero Id");
		Movies.Remove(movie.Id);
		SaveMovies();
		if (MovieRemoved != null) MovieRemoved(this, new ItemRemovedEventArgs<Movie> (movie));
	}
	
	/// <summary>
	/// Any change to a subscribed movie rewrites the whole movies file.
	/// </summary>
	protected void MovieUpdated(object sender, ItemUpdatedEventArgs<MovieItem<Movie>> e) {
		SaveMovies();
	}
	
	protected void TagUpdated(object sender, ItemUpdatedEventArgs<MovieItem<Tag>> e) {
		SaveTags();
	}
	
	protected void CompanyUpdated(object sender, ItemUpdatedEventArgs<MovieItem<Company>> e) {
		SaveCompanies();
	}
	
	protected void PersonUpdated(object sender, ItemUpdatedEventArgs<MovieItem<Person>> e) {
		SavePeople();
	}
	
	public IEnumerable<Tag> GetAndAddTags(IEnumerable<Tuple<int?, string>> tags) {
		bool anyAdded;
		// The file is saved once after all new items have been added, not once for each item.
		var ret = GetAndAddItems(tags, Tags, TagAdded, TagUpdated, out anyAdded);
		if (anyAdded) SaveTags();
		return ret;
	}
	
	public IEnumerable<Company> GetAndAddCompanies(IEnumerable<Tuple<int?, string>> companies) {
		bool anyAdded;
		var ret = GetAndAddItems(companies, Companies, CompanyAdded, CompanyUpdated, out anyAdded);
		if (anyAdded) SaveCompanies();
		return ret;
	}

	public IEnumerable<Person> GetAndAddPeople(IEnumerable<Tuple<int?, string>> people) {
		bool anyAdded;
		var ret = GetAndAddItems(people, People, PersonAdded, PersonUpdated, out anyAdded);
		if (anyAdded) SavePeople();
		return ret;
	}
	
	private static IEnumerable<T> GetAndAddItems<T>(IEnumerable<Tuple<int?, string>> tuples, IDictionary<int, T> dict, EventHandler<ItemAddedEventArgs<T>> addEvent, EventHandler<ItemUpdatedEventArgs<MovieItem<T>>> updated, out bool anyAdded)
		where T:MovieItem<T>, new()
	{
		anyAdded = false;
		
		var nextId = NextId(dict.Values);
		var ret = new List<T> ();
		foreach (var i in tuples) {
			// A null id means create a new item with the given name; otherwise the item with that
			// id is looked up and returned.
			if (i.Item1 == null) {
				// Add a new item
				var newItem = new T() {Id = nextId++, Name = i.Item2};
				anyAdded = true;
				dict[newItem.Id] = newItem;
				newItem.ItemUpdated += updated;
				// The sender is null because this method is static.
				if (addEvent != null) addEvent(null, new ItemAddedEventArgs<T>(newItem));
				ret.Add(newItem);
			} else {
				// Uses existing item
				ret.Add(dict[(int)i.Item1]);
			}
		}
		return ret;
	}
	
	/// <summary>
	/// Returns the largest Id plus one, or 1 when there are no items; ids {1, 2, 5} give 6, and
	/// gaps are not reused.
	/// </summary>
	private static int NextId<T>(IEnumerable<T> items) where T: MovieItem<T>, new() {
		if (!items.Any()) return 1;
		return items.Select((i) => i.Id).Max() + 1;
	}
}
}
