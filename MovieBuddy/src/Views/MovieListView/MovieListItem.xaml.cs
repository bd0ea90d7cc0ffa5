/*
 * A row control for one movie that shows its title, a short description and, if a thumbnail
 * location is set, a thumbnail image to the left of the text. SetFields redraws everything from
 * the Movie and runs each time the row is loaded and on every ItemUpdated from the movie while the
 * row is loaded. Bold switches the font weight of both text blocks.
 */
using System;
using MovieBuddy.Helpers;
using MovieBuddy.MovieUtils;
using MovieModel.Model;
using MovieModel.Model.Common;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using UserControl = System.Windows.Controls.UserControl;

namespace MovieBuddy.Views.MovieListView;

public partial class MovieListItem : UserControl
{
    public readonly Movie Movie;
    private readonly Image image;
    /// <summary>
    /// Held in a field so the same delegate instance can be both added and removed.
    /// </summary>
    private readonly EventHandler<ItemUpdatedEventArgs<MovieItem<Movie>>> movieUpdateHandler;
    private bool bold = false;

    public MovieListItem(Movie movie)
    {
        InitializeComponent();
        Movie = movie;
        image = new Image();
        movieUpdateHandler = MovieUpdated;
        // Subscribes on Loaded, catching up on edits made while unloaded, and unsubscribes on
        // Unloaded so the movie's event no longer keeps this control alive; the same delegate
        // instance is used for both add and remove.
        this.Unloaded += (sender, args) => Movie.ItemUpdated -= movieUpdateHandler;
        this.Loaded += (sender, args) =>
        {
            SetFields();
            Movie.ItemUpdated += movieUpdateHandler;
        };
    }

    private void MovieUpdated(object sender, ItemUpdatedEventArgs<MovieItem<Movie>> e)
    {
        SetFields();
    }

    internal void SetFields()
    {
        movieTitle.Text = Movie.Name;
        descriptionArea.Text = DescriptionUtils.ShortMovieDescription(Movie);
        if (Movie.ThumbnailLocation != null)
        {
            // The image is scaled to a fixed height of 61 and keeps its aspect ratio. For example,
            // a 100×150 bitmap gives a width of (int)(61 × 0.667) = 40.
            BitmapImage image = ImageCache.GetImage(Movie.ThumbnailLocation);
            this.image.Source = image;
            this.image.Height = 61;
            var aspectRatio = image.Width / image.Height;
            this.image.Width = (int)(this.image.Height * aspectRatio);
            this.image.HorizontalAlignment = HorizontalAlignment.Left;
            this.image.VerticalAlignment = VerticalAlignment.Center;
            // SetFields runs repeatedly, so the image is inserted only once; index 0 places it
            // before the text in the grid's children.
            if (!grid.Children.Contains(this.image))
            {
                grid.Children.Insert(0, this.image);
            }

            // Both text blocks shift right by the image width plus a 4-unit gap, so 44 in the
            // example above.
            movieTitle.Margin = movieTitle.Margin with { Left = this.image.Width + 4 };
            descriptionArea.Margin = descriptionArea.Margin with { Left = this.image.Width + 4 };
        }
        else
        {
            // With no thumbnail, the image is taken out and the text moves back to the left edge.
            grid.Children.Remove(this.image);
            movieTitle.Margin = movieTitle.Margin with { Left = 0 };
            descriptionArea.Margin = descriptionArea.Margin with { Left = 0 };
        }
    }


    public bool Bold
    {
        get => bold;
        set
        {
            var fw = value ? FontWeights.Bold : FontWeights.Normal;
            // The font change runs through the control's Dispatcher, so Bold can be set from a
            // thread other than the UI thread.
            this.Dispatcher.Invoke(() =>
            {
                movieTitle.FontWeight = fw;
                descriptionArea.FontWeight = fw;

            });
            bold = value;
        }
    }
}
