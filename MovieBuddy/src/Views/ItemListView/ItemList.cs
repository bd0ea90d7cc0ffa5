/*
 * Shows catalogue items of one kind in a WPF list where several can be selected. Each item is
 * wrapped in an ItemListItem control that shows its name and, when it has one, a thumbnail.
 * Assigning Items rebuilds the entries and reselects every item that was selected before, using
 * the item's own equality. Each entry listens to its item's ItemUpdated event only while loaded,
 * so an entry taken out of view stops refreshing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using MovieBuddy.Helpers;
using MovieModel.Model.Common;

namespace MovieBuddy.Views.ItemListView;

/// <summary>
/// A list of tags, people or companies, several of which can be selected.
/// </summary>
public class ItemList<T> : UserControl where T : MovieItem<T>, new()
{
    private readonly ListView listView = new() { SelectionMode = SelectionMode.Extended };

    public ItemList()
    {
        Content = listView;
        // Re-raises the inner list's selection changes with this control, not the ListView, as the
        // sender.
        listView.SelectionChanged += (s, e) => SelectionChanged?.Invoke(this, e);
    }

    public event EventHandler<SelectionChangedEventArgs>? SelectionChanged;

    /// <summary>
    /// A new array on every read, so a caller can keep it while the list changes.
    /// </summary>
    public ItemListItem<T>[] SelectedItems => listView.SelectedItems.Cast<ItemListItem<T>>().ToArray();

    /// <summary>
    /// Replaces the entries; items that stay in the list stay selected.
    /// </summary>
    public IEnumerable<T> Items
    {
        set
        {
            // The old selection has to be read before Clear, which empties it.
            var selected = SelectedItems.Select(i => i.Item).ToList();
            listView.Items.Clear();
            foreach (var item in value)
            {
                var entry = AddItem(item);
                // Example: with A and B selected and new items B and C, only B's new entry ends up
                // selected.
                if (selected.Contains(item)) listView.SelectedItems.Add(entry);
            }
        }
    }

    public ItemListItem<T> AddItem(T item)
    {
        var entry = new ItemListItem<T>(item);
        listView.Items.Add(entry);
        return entry;
    }

    public void ClearSelection()
    {
        listView.UnselectAll();
    }
}

/// <summary>
/// An item's thumbnail, when it has one, and its name; follows the item's changes while shown.
/// </summary>
public class ItemListItem<T> : UserControl where T : MovieItem<T>, new()
{
    public readonly T Item;
    private readonly Image image = new() { Height = 61, Margin = new Thickness(0, 0, 4, 0) };
    private readonly TextBlock name = new() { VerticalAlignment = VerticalAlignment.Center };

    public ItemListItem(T item)
    {
        Item = item;
        Content = new StackPanel { Orientation = Orientation.Horizontal, Children = { image, name } };
        // Kept in a variable so Unloaded removes the same delegate that Loaded added.
        EventHandler<ItemUpdatedEventArgs<MovieItem<T>>> updated = (s, e) => SetFields();
        // Fields are filled on every Loaded, which picks up any change made while the entry was
        // unloaded and not listening.
        Loaded += (s, e) =>
        {
            SetFields();
            Item.ItemUpdated += updated;
        };
        Unloaded += (s, e) => Item.ItemUpdated -= updated;
    }

    private void SetFields()
    {
        name.Text = Item.Name;
        // An item that is not an IImageItem counts as having no thumbnail.
        var thumbnail = (Item as IImageItem)?.ThumbnailLocation;
        image.Source = thumbnail == null ? null : ImageCache.GetImage(thumbnail);
        // Collapsed takes no layout space, so a name without a picture starts at the left edge.
        image.Visibility = thumbnail == null ? Visibility.Collapsed : Visibility.Visible;
    }
}
