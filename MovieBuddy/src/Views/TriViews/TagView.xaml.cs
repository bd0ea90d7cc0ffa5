/*
 * Specializes the generic tri-view for tags. The base class owns the item list, and this class
 * feeds it tags from the manager. A selection becomes a tag filter on a search query. Tags can be
 * gathered from a set of movies, and the selected tag can be edited through a modal dialog. Tags
 * the manager adds later are appended as they arrive.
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
    public class TagView : AbstractTriView<Tag>
    {
        public TagView(Manager manager) : base("Tags", manager)
        {
            // Appends each tag the manager reports as added, keeping the list in step with the
            // model.
            manager.TagAdded += delegate(object s, ItemAddedEventArgs<Tag> e) { ItemList.AddItem(e.AddedItem); };
        }

        protected override SearchQuery ApplySelectionFilter(SearchQuery query)
        {
            var tags = ItemList.SelectedItems.Select(i => i.Item).ToList();

            // An empty selection is sent as null rather than an empty list, and the free text is
            // copied from the incoming query when there is one.
            if (!tags.Any())
                tags = null;

            return new SearchQuery { Free = query?.Free, Tags = tags };
        }

        protected override IEnumerable<Tag> AllItems { get { return Manager.Tags.Values; } }

        protected override IEnumerable<Tag> ItemsInMovies(IEnumerable<Movie> movies)
        {
            var found = new HashSet<Tag>();

            // Yields each tag once, in first-seen order. For example, movies tagged (a, b) and (b,
            // c) yield a, b, c.
            foreach (Movie movie in movies)
                foreach (Tag tag in movie.Tags)
                {
                    if (found.Contains(tag))
                        continue;

                    found.Add(tag);
                    yield return tag;
                }
        }

        protected override void EditButtonClick(object sender, RoutedEventArgs e)
        {
            // First throws when nothing is selected, so at least one tag must be selected. Only
            // the first is edited.
            Tag tag = ItemList.SelectedItems.First().Item;
            var dialog = new EditImageMovieItemDialog("tag", tag.Name, tag.ImageLocation);
            dialog.SaveClicked += delegate(object s, EditImageMovieItemDialog.SaveButtonClickedEventArgs e2)
                { DialogSaveClicked(tag, e2); };
            dialog.ShowDialog();
        }

        private void DialogSaveClicked(Tag tag, EditImageMovieItemDialog.SaveButtonClickedEventArgs e)
        {
            string thumbnailLocation = tag.ThumbnailLocation;
            string imageLocation = tag.ImageLocation;

            // Unlike a person, a tag whose image path is cleared loses both image and thumbnail.
            // An unchanged path keeps them, and a new path is imported.
            if (String.IsNullOrEmpty(e.Image))
            {
                thumbnailLocation = null;
                imageLocation = null;
            }
            else if (e.Image != tag.ImageLocation)
            {
                var request = new Manager.ThumbnailRequest(null, 61);
                // request.File holds the thumbnail only after ImportFile returns, so it is read
                // afterwards.
                imageLocation = Manager.ImportFile(new System.IO.FileInfo(e.Image), request).FullName;
                thumbnailLocation = request.File.FullName;
            }

            tag.Update(e.Name, imageLocation, thumbnailLocation);
        }
    }
}
