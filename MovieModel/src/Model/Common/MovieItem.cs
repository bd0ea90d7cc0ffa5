/*
 * Adds search-text matching, update notification and image paths to catalogue items. Matches first
 * tests each free-text term against the Name and the extra SearchMatches strings, and only then
 * defers to the subclass's SubMatches. DefaultImageMovieItem has no extra criteria, so its items
 * match on free text alone. Its Update method changes the name and image paths and then raises
 * ItemUpdated. The setters are internal, which lets the serializer fill these fields while keeping
 * them read-only outside the assembly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using KewlStuff.Extensions;
using MovieModel.Search;

namespace MovieModel.Model.Common
{
    public abstract class MovieItem<T> : MovieItem where T : MovieItem<T>, new()
    {
        private IEnumerable<string> _searchMatches;

        public IEnumerable<string> SearchMatches
        {
            get { return _searchMatches; }
            internal set { _searchMatches = value; }
        }

        public event EventHandler<ItemUpdatedEventArgs<MovieItem<T>>> ItemUpdated;

        protected void InvokeItemUpdated()
        {
            // Copying the handler to a local keeps an unsubscribe between the null check and the
            // call from leaving a null delegate to invoke.
            var h = ItemUpdated;
            if (h != null) h(this, new ItemUpdatedEventArgs<MovieItem<T>>(this));
        }

        protected abstract bool SubMatches(SearchQuery query);

        public override bool Matches(SearchQuery query)
        {
            // A null Free list skips the text test entirely and goes straight to SubMatches.
            if (query.Free != null)
                foreach (var free in query.Free)
                {
                    // Any one term matching is enough, e.g. Free ["ali"] matches a Name of
                    // "Alien".
                    if (Name.ContainsIgnoreCase(free))
                        return true;
                    if (SearchMatches != null && SearchMatches.Any(sm => sm.ContainsIgnoreCase(free)))
                        return true;
                }
            return SubMatches(query);
        }
    }

    public abstract class ImageMovieItem<T> : MovieItem<T>, IImageItem where T : MovieItem<T>, new()
    {
        private string _thumbnailLocation;
        private string _imageLocation;

        public string ThumbnailLocation
        {
            get { return _thumbnailLocation; }
            internal set { _thumbnailLocation = value; }
        }

        public string ImageLocation
        {
            get { return _imageLocation; }
            internal set { _imageLocation = value; }
        }
    }

    public class DefaultImageMovieItem<T> : ImageMovieItem<T> where T : MovieItem<T>, new()
    {
        protected override bool SubMatches(SearchQuery query)
        {
            return false;
        }

        public void Update(string name, string imageLocation, string thumbnailLocation)
        {
            Name = name;
            ImageLocation = imageLocation;
            ThumbnailLocation = thumbnailLocation;
            // Raised after all three fields are assigned, so handlers see the complete new state.
            InvokeItemUpdated();
        }
    }
}
