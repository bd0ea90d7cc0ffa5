/*
 * Specializes the generic tri-view for people. The base class owns the item list, and this class
 * feeds it people from the manager. A selection becomes a people filter on a search query. People
 * can be gathered from a set of movies, and the selected person can be renamed or given a new
 * image through a modal dialog. People the manager adds later are appended to the list as they
 * arrive.
 */
#region Imports

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using MovieBuddy.Dialogs;
using MovieModel.Model;
using MovieModel.Model.Common;
using MovieModel.Search;

#endregion

namespace MovieBuddy.Views.TriViews
{
    public class PeopleView : AbstractTriView<Person>
    {
        public PeopleView(Manager manager) : base("People", manager)
        {
            // Appends each person the manager reports as added, so the list follows the model
            // without a reload.
            manager.PersonAdded += delegate(object s, ItemAddedEventArgs<Person> e)
                { ItemList.AddItem(e.AddedItem); };
        }

        protected override SearchQuery ApplySelectionFilter(SearchQuery query)
        {
            var people = ItemList.SelectedItems.Select(i => i.Item).ToList();

            // An empty selection is passed as null rather than an empty list, and the free text
            // comes from the incoming query, or is null when that query is null.
            if (!people.Any())
                people = null;

            return new SearchQuery { Free = query?.Free, People = people };
        }

        protected override IEnumerable<Person> AllItems { get { return Manager.People.Values; } }

        /// <summary>
        /// Yields each person once, in first-seen order. For example, movies with (Ann, Bob) and
        /// (Bob, Cid) yield Ann, Bob, Cid. As an iterator it runs lazily, anew on each enumeration.
        /// </summary>
        protected override IEnumerable<Person> ItemsInMovies(IEnumerable<Movie> movies)
        {
            var found = new HashSet<Person>();

            foreach (Movie movie in movies)
                foreach (Person person in movie.People.Select(mp => mp.Person))
                {
                    if (found.Contains(person))
                        continue;

                    found.Add(person);
                    yield return person;
                }
        }

        protected override void EditButtonClick(object sender, RoutedEventArgs e)
        {
            // Requires at least one selected person, since First throws on an empty selection;
            // only the first selected person is edited.
            Person person = ItemList.SelectedItems.First().Item;
            var dialog = new EditImageMovieItemDialog("person", person.Name, person.ImageLocation);
            // The closure captures this person so the save updates the one that was opened in the
            // dialog.
            dialog.SaveClicked += delegate(object s, EditImageMovieItemDialog.SaveButtonClickedEventArgs e2)
                { DialogSaveClicked(person, e2); };
            dialog.ShowDialog();
        }

        private void DialogSaveClicked(Person person, EditImageMovieItemDialog.SaveButtonClickedEventArgs e)
        {
            string thumbnailLocation = person.ThumbnailLocation;
            string imageLocation = person.ImageLocation;

            // Only a changed, non-empty path is imported; an empty or unchanged one keeps the
            // existing image and thumbnail.
            if (!String.IsNullOrEmpty(e.Image) && e.Image != person.ImageLocation)
            {
                // Both paths are read from the import: the returned file becomes the image and
                // request.File the thumbnail, so request.File is read only after ImportFile.
                var request = new Manager.ThumbnailRequest(null, 61);
                imageLocation = Manager.ImportFile(new System.IO.FileInfo(e.Image), request).FullName;
                thumbnailLocation = request.File.FullName;
            }

            // The name is applied on every save, even when the image is kept.
            person.Update(e.Name, imageLocation, thumbnailLocation);
        }
    }
}
