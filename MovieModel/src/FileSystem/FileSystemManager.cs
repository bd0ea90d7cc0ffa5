/*
 * Stores the movie, tag, person and company collections as four JSON files in one directory, with
 * image files in an "images" subfolder. InitializeStorage creates that layout once; Load reads all
 * four files and subscribes to each item's update event; each Save method rewrites one file from
 * the matching dictionary. ImportFile copies an image into the image folder and writes JPEG
 * thumbnails next to it. Before each import, it deletes image-folder files that no item
 * references.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System.Drawing.Imaging;
using MovieModel.Common;
using MovieModel.Json;
using MovieModel.Model;
using MovieModel.Model.Common;

namespace MovieModel.FileSystem {
public class FileSystemManager : Manager {
	private const string MoviesFile = "movies.json";
	private const string TagsFile = "tags.json";
	private const string PeopleFile = "people.json";
	private const string CompaniesFile = "companies.json";
	private const string ImageFolder = "images";

	/// <summary>
	/// Root folder that holds the four JSON files; the image folder is built from it in the
	/// constructor.
	/// </summary>
	public readonly DirectoryInfo Directory;
	public readonly DirectoryInfo ImageDirectory;

	public FileSystemManager(DirectoryInfo directory) {
		Directory = directory;
		ImageDirectory = new DirectoryInfo(directory.FullName + "/" + ImageFolder);
	}
	
	/// <summary>
	/// Returns the image's file inside the image folder and sets File on each request to its new
	/// thumbnail. Each request gives one dimension or both, and a missing one is taken from the
	/// image's aspect ratio.
	/// </summary>
	public override FileInfo ImportFile(FileInfo imageFile, params ThumbnailRequest[] thumbnails) {
		// Now let's clean up some useless files
		RemoveDanglingFiles();

		// Copy the image to the image directory
		// Generate a new file name
		FileInfo newImageFile;
		// Path without extension, used as the prefix for both the copied image and its thumbnails.
		var fileNameStub = ImageDirectory.FullName + "/" + Path.GetFileNameWithoutExtension(imageFile.Name);
		// An image already in the image folder is used where it is and not copied again.
		if (imageFile.Directory.FullName == ImageDirectory.FullName) {
			newImageFile = imageFile;
		} else {
			newImageFile = ChooseImageFilename (fileNameStub, imageFile.Extension);
			imageFile.CopyTo(newImageFile.FullName);
		}
		
		// Create the thumbnail
		using var desImage = Image.FromFile(newImageFile.FullName);
		// Width over height, for example 1920x1080 gives about 1.778.
		var ratio = (double)desImage.Width / desImage.Height;
		foreach (var thumb in thumbnails) {
			// With only Height given, a 1920x1080 image and Height 90 give a width of (int)(90 *
			// 1.778) = 160.
			var thumbWidth = thumb.Width ?? (int)(thumb.Height.Value * ratio);
			// With only Width given, Width 300 gives a height of (int)(300 / 1.778) = 168, because
			// the cast truncates.
			var thumbHeight = thumb.Height ?? (int)(thumb.Width / ratio);
			var thumbFileName = fileNameStub + "_thumb_" + thumbWidth + "x" + thumbHeight;
			// Thumbnails are always JPEG, for example "name_thumb_160x90.jpg", with a counter
			// added if that name is taken.
			var thumbFile = ChooseImageFilename(thumbFileName, ".jpg");
			// The abort callback returns false, so thumbnail creation is never cancelled.
			using var thumbImage = desImage.GetThumbnailImage(thumbWidth, thumbHeight, () => false, System.IntPtr.Zero);
			thumbImage.Save(thumbFile.FullName, ImageFormat.Jpeg);
			thumb.File = thumbFile;
		}
		
		return newImageFile;
	}
	
	/// <summary>
	/// Deletes every file in the image folder whose full path, compared as an exact string, is
	/// neither the ImageLocation nor the ThumbnailLocation of a movie, tag, person or company.
	/// Delete failures are ignored so the import goes on.
	/// </summary>
	private void RemoveDanglingFiles() {
		var fileHash = new HashSet<string>();
		foreach (var file in ImageDirectory.GetFiles()) {
			fileHash.Add(file.FullName);
		}
		// Paths are compared as exact strings, so a path stored in another form does not count as
		// a reference.
		foreach (var item in Movies.Values.Concat<IImageItem>(Tags.Values).Concat(People.Values).Concat(Companies.Values)) {
			if (item.ImageLocation != null) fileHash.Remove(item.ImageLocation);
			if (item.ThumbnailLocation != null) fileHash.Remove(item.ThumbnailLocation);
		}
		foreach (var filePath in fileHash) {
			try {
				new FileInfo(filePath).Delete();
			} catch (Exception) {
			}
		}
	}
	
	/// <summary>
	/// Returns the first path that does not yet exist. If "a.png" exists it tries "a(1).png", then
	/// "a(2).png", and so on.
	/// </summary>
	private static FileInfo ChooseImageFilename(string baseName, string extension) {
		var i = 0;
		while (true) {
			var f = new FileInfo(baseName + (i == 0 ? "" : "(" + i + ")") + extension);
			if (!f.Exists) return f;
			i++;
		}
	}

	public override void InitializeStorage() {
		// Only a directory that does not exist yet can be initialized, so existing data is never
		// overwritten.
		if (Directory.Exists) throw new Exception("Cannot initialize storage in a director which exists: "+Directory.FullName);
		Directory.Create();
		ImageDirectory.Create();
		var serializer = new MovieSerializer();
		// Each file starts as an empty collection so that Load later finds all four files.
		using (var w = new StreamWriter(new FileInfo(Directory.FullName+"/"+MoviesFile).OpenWrite())) {
			serializer.SaveMovies(w, new Movie[0]);
		}
		using (var w = new StreamWriter(new FileInfo(Directory.FullName+"/"+TagsFile).OpenWrite())) {
			serializer.SaveTags(w, new Tag[0]);
		}
		using (var w = new StreamWriter(new FileInfo(Directory.FullName+"/"+PeopleFile).OpenWrite())) {
			serializer.SavePeople(w, new Person[0]);
		}
		using (var w = new StreamWriter(new FileInfo(Directory.FullName+"/"+CompaniesFile).OpenWrite())) {
			serializer.SaveCompanies(w, new Company[0]);
		}
	}
	
	public override void Load(ProgressWatcher progress) {
		var serializer = new MovieSerializer();
		// Every file is checked with GetFile before any parsing, so a missing file throws before
		// any dictionary is replaced.
		var files = Directory.GetFiles();
		var moviesFile = GetFile(files, MoviesFile);
		var tagsFile = GetFile(files, TagsFile);
		var peopleFile = GetFile(files, PeopleFile);
		var companiesFile = GetFile(files, CompaniesFile);
		progress.Total = 6;
		// Tags, People and Companies are filled before Movies is parsed, and the parser is given
		// this manager.
		Tags = serializer.ParseTags(tagsFile.OpenText());
		People = serializer.ParsePeople(peopleFile.OpenText());
		Companies = serializer.ParseCompanies(companiesFile.OpenText());
		Movies = serializer.ParseMovies(moviesFile.OpenText(), this);
		// Edits to a loaded item call the matching Save method through these handlers.
		foreach (var tag in Tags.Values) tag.ItemUpdated += TagUpdated;
		foreach (var movie in Movies.Values) movie.ItemUpdated += MovieUpdated;
		foreach (var company in Companies.Values) company.ItemUpdated += CompanyUpdated;
		foreach (var person in People.Values) person.ItemUpdated += PersonUpdated;
	}
	
	public override void SaveMovies() {
		var serializer = new MovieSerializer();
		var files = Directory.GetFiles();
		var file = GetFile(files, MoviesFile);
		// FileMode.Create truncates the existing file, so shorter output leaves no old bytes at
		// the end.
		using (var w = new StreamWriter(file.Open(FileMode.Create))) {
			serializer.SaveMovies(w, Movies.Values);
		}
	}
	
	public override void SaveTags() {
		var serializer = new MovieSerializer();
		var files = Directory.GetFiles();
		var file = GetFile(files, TagsFile);
		using (var w = new StreamWriter(file.Open(FileMode.Create))) {
			serializer.SaveTags(w, Tags.Values);
		}
	}
	
	public override void SavePeople() {
		var serializer = new MovieSerializer();
		var files = Directory.GetFiles();
		var file = GetFile(files, PeopleFile);
		using (var w = new StreamWriter(file.Open(FileMode.Create))) {
			serializer.SavePeople(w, People.Values);
		}
	}
	
	public override void SaveCompanies() {
		var serializer = new MovieSerializer();
		var files = Directory.GetFiles();
		var file = GetFile(files, CompaniesFile);
		using (var w = new StreamWriter(file.Open(FileMode.Create))) {
			serializer.SaveCompanies(w, Companies.Values);
		}
	}
	
	private FileInfo GetFile(FileInfo[] files, string name) {
		// Names are compared with exact, case-sensitive string equality.
		var ret = files.FirstOrDefault((f) => f.Name == name);
		if (ret == null) throw new UserFriendlyException("Missing file: "+Directory.FullName+Path.DirectorySeparatorChar+name);
		return ret;
	}
}
}
