/*
 * Collects a movie's name, year, runtime, description, files, tags, people and companies, either
 * to create a new movie or to edit one passed to the second constructor. On save, the fields are
 * checked in turn, and the first problem throws. Its message appears in the error label, and a
 * handler queued for the offending box blanks the label once that box's text changes. Valid input
 * imports the image with a thumbnail, resolves the selections through the manager, and updates or
 * adds the movie before closing.
 */
using Microsoft.Win32;
using MovieModel.Model;
using MovieModel.Model.Common;
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using KewlStuff.Events;
using MovieBuddy.Controls;
using MovieBuddy.Helpers;
using MovieBuddy.Controls.MSTB;

namespace MovieBuddy.Dialogs
{
	/// <summary>
	/// Interaction logic for NewMovieDialog.xaml
	/// </summary>
	public partial class NewMovieDialog : Window
	{
		/// <summary>
		/// Supplies the tag, people and company lists and receives newly created movies through
		/// AddMovie.
		/// </summary>
		private readonly Manager Manager;
		/// <summary>
		/// One queue for each validated box; a failed check adds a handler here that blanks the
		/// error label, fed by that box's TextChanged.
		/// </summary>
		private readonly OneShotHandlerQueue<TextChangedEventArgs> yearChanged = new OneShotHandlerQueue<TextChangedEventArgs>();
		private readonly OneShotHandlerQueue<TextChangedEventArgs> runtimeChanged = new OneShotHandlerQueue<TextChangedEventArgs>();
		private readonly OneShotHandlerQueue<TextChangedEventArgs> nameChanged = new OneShotHandlerQueue<TextChangedEventArgs>();
		private readonly OneShotHandlerQueue<TextChangedEventArgs> movieChanged = new OneShotHandlerQueue<TextChangedEventArgs>();
		/// <summary>
		/// Null when creating a movie; only the editing constructor sets it, and it decides between
		/// updating in place and adding.
		/// </summary>
		private readonly Movie editMovie;

		public NewMovieDialog(Manager manager)
		{
			Manager = manager;

			InitializeComponent();

			yearBox.TextChanged += yearChanged.Handle;
			runtimeBox.TextChanged += runtimeChanged.Handle;
			nameBox.TextChanged += nameChanged.Handle;
			movieFilePicker.textBox.TextChanged += movieChanged.Handle;

			tagsBox.ItemsSource = manager.Tags.Values;
			peopleBox.ItemsSource = manager.People.Values;
			companiesBox.ItemsSource = manager.Companies.Values;

			// Builds a filter such as *.mp4;*.avi from the bare extension list.
			movieFilePicker.SetExtensions("Video Files", string.Join(";", MovieConstants.MovieExtensions.Select(e => "*." + e)));
		}

		public NewMovieDialog(Manager manager, Movie movie)
			: this(manager)
		{
			editMovie = movie;
			Title = "Edit " + movie.Name;
			saveBut.Content = "Save Movie";
			nameBox.Text = movie.Name;
			descriptionBox.Text = movie.Description;
			// A null year shows as an empty box, which GetTextBoxInteger reads back as null.
			yearBox.Text = movie.Year == null ? "" : movie.Year.ToString();
			runtimeBox.Text = movie.Runtime == null ? "" : movie.Runtime.ToString();
			movieFilePicker.FileName = movie.MovieFile.FullName;
			imageFilePicker.FileName = movie.ImageLocation;
			tagsBox.Items = movie.Tags.Select(t => new MultiSelectTextBoxItem
			{
				Id = t.Id,
				Text = t.Name
			});
			companiesBox.Items = movie.Companies.Select(c => new MultiSelectTextBoxItem
			{
				Id = c.Id,
				Text = c.Name
			});
			peopleBox.Items = movie.People.Select(p => new MultiSelectTextBoxItem
			{
				Id = p.Person.Id,
				Text = p.Person.Name
			});
		}

		private void ImagePicked(object sender, FilePickerUpdatedEventArgs e)
		{
			imagePreview.Source = e.NewFileInfo == null ? null : ImageCache.GetImage(e.NewFileInfo.FullName);
		}

		private void CancelButClick(object sender, RoutedEventArgs e)
		{
			Close();
		}

		private void SaveButClick(object sender, RoutedEventArgs e)
		{
			try
			{
				// Checks stop at the first failure, so only one message shows at a time.
				var year = GetTextBoxInteger("year", yearBox, yearChanged);
				var runtime = GetTextBoxInteger("runtime", runtimeBox, runtimeChanged);
				var name = GetRequiredText("Name", nameBox, nameChanged);
				var pic = imageFilePicker.FileName;
				if (movieFilePicker.FileName.Trim().Length == 0)
				{
					movieChanged.Add((s, a) => errorLabel.Content = "");
					throw new Exception("Must select a movie file.");
				}

				var f = new FileInfo(movieFilePicker.FileName);
				if (!f.Exists)
				{
					movieChanged.Add((s, a) => errorLabel.Content = "");
					throw new Exception("Must select a valid movie file.");
				}
				if (string.IsNullOrEmpty(pic)) pic = null;

				string thumbToUse = null;
				if (pic != null)
				{
					// An unchanged image that already has a thumbnail is reused rather than
					// imported again.
					if (editMovie != null && editMovie.ImageLocation == pic && editMovie.ThumbnailLocation != null)
					{
						thumbToUse = editMovie.ThumbnailLocation;
					}
					else
					{
						var thumbRequest = new Manager.ThumbnailRequest(null, 61);

						// pic becomes the imported copy's path, and the thumbnail path is read
						// from the request after the import.
						pic = Manager.ImportFile(new FileInfo(pic), thumbRequest).FullName;
						thumbToUse = thumbRequest.File.FullName;
					}
				}

				// Editing updates the given movie object itself; only a newly created one is added
				// below.
				var movieToUse = editMovie ?? Movie.CreateNewMovie(name);
				var tags = Manager.GetAndAddTags(tagsBox.Items.Select(i => new Tuple<int?, string>(i.Id, i.Text)));

				// Every selected person is linked with the Actor role.
				var people = Manager.GetAndAddPeople(peopleBox.Items.Select(i => new Tuple<int?, string>(i.Id, i.Text)))
					.Select(p => new MoviePart(p, Role.Actor, movieToUse));

				var companies = Manager.GetAndAddCompanies(companiesBox.Items.Select(i => new Tuple<int?, string>(i.Id, i.Text)));
				movieToUse.Update(name, thumbToUse, pic, year, runtime, descriptionBox.Text, tags, companies, people, f);

				if (editMovie == null) Manager.AddMovie(movieToUse);

				Close();
			}
			catch (Exception ex)
			{
				// The dialog stays open so the input can be corrected; the tooltip adds the stack
				// trace.
				errorLabel.Content = ex.Message;
				errorLabel.ToolTip = ex.Message + " -- " + ex.StackTrace;
			}
		}

		private string GetRequiredText(string name, TextBox textBox, OneShotHandlerQueue<TextChangedEventArgs> oneShotHandler)
		{
			// A name of only whitespace counts as empty.
			string val = textBox.Text.Trim();
			if (val == "")
			{
				oneShotHandler.Add((s, a) => errorLabel.Content = "");
				throw new Exception(name + " is required");
			}
			return val;
		}

		private int? GetTextBoxInteger(string name, TextBox textBox, OneShotHandlerQueue<TextChangedEventArgs> oneShotHandler)
		{
			string val = textBox.Text.Trim();
			// A blank box means no value. For example, an empty runtime gives null, " 95 " gives
			// 95, and "9x" throws "9x is not a valid for runtime".
			if (val == "") return null;
			int ret;
			if (Int32.TryParse(val, out ret)) return ret;

			oneShotHandler.Add((sender, args) => errorLabel.Content = "");
			throw new Exception(val + " is not a valid for " + name);
		}
	}
}
