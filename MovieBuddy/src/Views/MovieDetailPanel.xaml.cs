/*
 * Shows the details of the first movie in the selection it is given, and plays, enqueues, edits or
 * deletes that selection. Setting Movies moves the ItemUpdated subscription from the old first
 * movie to the new one and then refreshes every field, so edits to the shown movie appear at once.
 * Manager has to be set before edit or delete is clicked, because both pass it on.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using KewlStuff.Extensions;
using MovieBuddy.Dialogs;
using MovieBuddy.Helpers;
using MovieModel.Model;
using MovieModel.Model.Common;

namespace MovieBuddy.Views;

/// <summary>
/// The details of the first selected movie, and what can be done with the selection.
/// </summary>
public partial class MovieDetailPanel : UserControl
{
    /// <summary>
    /// Starts empty rather than null, so SetFields can already run from the constructor.
    /// </summary>
    private Movie[] movies = new Movie[0];
    private Movie? shown;

    public MovieDetailPanel()
    {
        InitializeComponent();
        SetFields();
    }

    public Manager Manager { get; set; }

    public Movie[] Movies
    {
        get => movies;
        set
        {
            // Unsubscribing first stops a movie that has left the selection from refreshing the
            // panel.
            if (shown != null) shown.ItemUpdated -= MovieUpdated;
            movies = value;
            shown = movies.FirstOrDefault();
            if (shown != null) shown.ItemUpdated += MovieUpdated;
            SetFields();
        }
    }

    private void MovieUpdated(object? sender, ItemUpdatedEventArgs<MovieItem<Movie>> e)
    {
        SetFields();
    }

    private void SetFields()
    {
        // Play, enqueue and delete act on the whole selection; edit needs exactly one movie,
        // because it opens only the first.
        playButton.IsEnabled = enqueueButton.IsEnabled = deleteButton.IsEnabled = movies.Length > 0;
        editButton.IsEnabled = movies.Length == 1;
        image.Source = shown?.ImageLocation == null ? null : ImageCache.GetImage(shown.ImageLocation);
        nameText.Text = shown?.Name;
        // A label is added only when the value is set, so an unknown year or runtime shows as
        // empty text rather than a bare label.
        yearText.Text = shown?.Year == null ? "" : "Year: " + shown.Year;
        runtimeText.Text = shown?.Runtime == null ? "" : "Runtime: " + shown.Runtime + " min";
        descriptionText.Text = shown?.Description;
        // Names are joined with commas, e.g. two tags give "Tags: Action, Sci-Fi"; a movie without
        // tags still shows the label.
        tagsText.Text = shown == null ? "" : "Tags: " + shown.Tags.Select(t => t.Name).JoinString(", ");
        peopleText.Text = shown == null ? "" : "People: " + shown.People.Select(p => p.Person.Name).JoinString(", ");
        companiesText.Text = shown == null ? "" : "Companies: " + shown.Companies.Select(c => c.Name).JoinString(", ");
        fileText.Text = shown == null ? "" : "File: " + shown.MovieFile.FullName;
    }

    private void PlayClick(object sender, RoutedEventArgs e)
    {
        PlaylistDialog.Instance.PlayMovies(movies);
    }

    private void EnqueueClick(object sender, RoutedEventArgs e)
    {
        PlaylistDialog.Instance.EnqueueMovies(movies);
    }

    private void EditClick(object sender, RoutedEventArgs e)
    {
        // movies[0] is the shown movie, and the edit button is enabled only when it is the only
        // one.
        new NewMovieDialog(Manager, movies[0]).Show();
    }

    private void DeleteClick(object sender, RoutedEventArgs e)
    {
        foreach (var movie in movies)
            Manager.DeleteMovie(movie);
    }
}
