/*
 * Shows chosen entries as removable chips laid out on a canvas, followed by an auto-complete text
 * box for typing the next entry. Typed text becomes an entry on separator keys, on leaving the box
 * or when a suggestion is picked. It gets an Id when its name matches an ItemsSource movie
 * case-insensitively. AddItem keeps the list free of duplicates and always adds at the end. Every
 * change to the list or to the size calls Reflow, which clears the canvas and rebuilds the layout
 * from the items list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using MovieModel.Model.Common;
using MovieModel.Search;

namespace MovieBuddy.Controls.MSTB
{
    public class MultiSelectTextBoxItem
    {
        public string Text { get; set; }
        public int? Id { get; set; }
    }

    public partial class MultiSelectTextBox
    {
        /// <summary>
        /// Vertical step between chip rows; also the height of one row in the control's computed
        /// Height.
        /// </summary>
        private const double RowHeight = 32;

        private readonly List<MSTBItem> items = new List<MSTBItem>();
        /// <summary>
        /// Kept so Reflow can re-add the text box to the canvas after clearing all children.
        /// </summary>
        private readonly AutoCompleteBox textBoxSave;
        private IEnumerable<MovieItem> itemsSource;

        public MultiSelectTextBox()
        {
            InitializeComponent();

            SizeChanged += SizeChangedHandler;

            textBoxSave = textBox;

            ItemBackground = Brushes.LightBlue;
            MinTextBoxWidth = 60;

            textBox.KeyDown += TextBoxKeyDown;
            textBox.ItemFilter = SearchItems;

            textBox.LostFocus += TextBoxLostFocus;
            textBox.DropDownClosed += TextBoxDropDownClosed;
            textBox.BackspaceDown += TextBoxBackspaceDown;
        }

        private void TextBoxBackspaceDown(object obj)
        {
            // Backspace in an empty box deletes the most recently added chip, matching tag-input
            // behaviour.
            if (textBox.Text.Length == 0 && items.Count > 0)
            {
                items.RemoveAt(items.Count - 1);
                Reflow();
            }
        }

        private void TextBoxDropDownClosed(object sender, RoutedPropertyChangedEventArgs<bool> e)
        {
            // user selected item from list?
            if (textBox.SelectedItem != null)
            {
                var movieItem = textBox.SelectedItem as MovieItem;
                // Non-movie selections are ignored and the typed text stays in place.
                if (movieItem == null) return;

                var mstbItem = new MultiSelectTextBoxItem
                {
                    Text = movieItem.Name,
                    Id = movieItem.Id
                };
                textBox.Text = "";
                AddItem(mstbItem);
                Reflow();
            }
        }

        private void TextBoxLostFocus(object sender, RoutedEventArgs e)
        {
            if (textBox.Text.Length > 0) AddItemInTextBox();
        }

        private static bool SearchItems(string search, object value)
        {
            var i = value as MovieItem;
            if (i == null) return false;
            // The trimmed search text is passed as a single free-text term, so matching follows
            // MovieItem.Matches for that query.
            return i.Matches(new SearchQuery {Free = new[] {search.Trim()}});
        }

        private void TextBoxKeyDown(object sender, KeyEventArgs e)
        {
            var doAddItem = false;

            // semicolon or return pressed or comma
            if (e.Key == Key.Oem1 || e.Key == Key.Return || e.Key == Key.OemComma)
            {
                doAddItem = true;
            }
            // if just tab, without anything entered in the textbux, allow tabbing
            if (e.Key == Key.Tab && textBox.Text.Trim() != "")
            {
                doAddItem = true;
            }

            if (!doAddItem) return;

            AddItemInTextBox();
            // Marking the key handled keeps the separator or Enter from being processed further by
            // the box.
            e.Handled = true;
        }

        private void AddItemInTextBox()
        {
            var newText = textBox.Text.Trim();
            // Blank text makes no item.
            if (newText == "") return;

            // check if we have an Id mapped to this item
            MultiSelectTextBoxItem itemtoAdd = null;
            if (ItemsSource != null)
            {
                // The first source movie whose name equals the text, ignoring case, supplies both
                // the canonical spelling and the Id.
                itemtoAdd = ItemsSource
                    .Where(i => i.Name.Equals(newText, StringComparison.InvariantCultureIgnoreCase))
                    .Select(i => new MultiSelectTextBoxItem {Text = i.Name, Id = i.Id})
                    .FirstOrDefault();
            }

            // if not, add as simple text
            if (itemtoAdd == null)
            {
                itemtoAdd = new MultiSelectTextBoxItem {Text = newText};
            }

            textBox.Text = "";
            AddItem(itemtoAdd);
            Reflow();
        }

        private void SizeChangedHandler(object sender, SizeChangedEventArgs e)
        {
            Reflow();
        }

        private void Reflow()
        {
            canvas.Children.Clear();

            // The canvas is already cleared, so a very narrow control shows neither chips nor the
            // text box.
            if (ActualWidth <= 15) return; // no space

            double x = 0;
            double y = 0;

            foreach (var item in items)
            {
                PlaceItem(item, ref x, ref y);
            }

            PlaceTextBox(ref x, ref y);

            // set this to height, so scrollviewer gets it right
            Height = y + RowHeight;
        }

        public Brush ItemBackground { get; set; }
        public int MinTextBoxWidth { get; set; }

        public IEnumerable<MovieItem> ItemsSource
        {
            get { return itemsSource; }
            set
            {
                // Both the auto-complete suggestions and the Id lookup in AddItemInTextBox read
                // from this same source.
                textBox.ItemsSource = value;
                itemsSource = value;
            }
        }

        public IEnumerable<MultiSelectTextBoxItem> Items
        {
            // Lazily projected from the live list, so enumerating later reflects any chips added
            // or removed since.
            get { return items.Select(i => i.Item); }
            set
            {
                // Adds to the existing chips rather than replacing them; duplicates follow
                // AddItem's rules.
                foreach (var mstbItem in value)
                {
                    AddItem(mstbItem);
                }
                Reflow();
            }
        }

        private void AddItem(MultiSelectTextBoxItem item)
        {
            MSTBItem dupItem;
            // Items with an Id are the same when their Ids match; text-only items are the same
            // when their text matches ignoring case. A duplicate is removed and re-added, so it
            // moves to the end.
            if (item.Id != null)
            {
                dupItem = items.FirstOrDefault(i => i.Item.Id == item.Id);
                if (dupItem != null) items.Remove(dupItem);
            }
            else
            {
                dupItem = items.FirstOrDefault(i =>
                                               i.Item.Id == null && i.Item.Text.Equals(item.Text, StringComparison.InvariantCultureIgnoreCase));
                if (dupItem != null) items.Remove(dupItem);
            }

            // The brush is copied when the chip is created, so changing ItemBackground later
            // affects only new chips.
            var newItem = new MSTBItem{Item = item,ItemBackground = ItemBackground};
            newItem.RemoveButtonClicked += ItemRemoveButtonClicked;
            items.Add(newItem);
        }

        private void ItemRemoveButtonClicked(object sender, ItemRemoveButtonEventArgs e)
        {
            items.Remove(e.Item);
            Reflow();
        }

        private void PlaceItem(MSTBItem item, ref double x, ref double y)
        {
            canvas.Children.Add(item);

            // for some reason we need to get through this method twice to approximate
            // the width of the control - otherwise it's too small...
            item.FixWidth();

            var width = item.ActualWidth;

            // need to move to a new row?
            if (x > 0.2 * ActualWidth && x + width > ActualWidth)
            {
                y += RowHeight;
                x = 0;
            }

            item.SetValue(Canvas.LeftProperty, x);
            item.SetValue(Canvas.TopProperty, y);

            // A 6-pixel gap separates chips.
            x += item.ActualWidth + 6;
        }

        private void PlaceTextBox(ref double x, ref double y)
        {
            // need to move to a new row?
            if (x > 0.2 * ActualWidth && x + MinTextBoxWidth > ActualWidth)
            {
                y += RowHeight;
                x = 0;
            }

            canvas.Children.Add(textBoxSave);

            textBoxSave.SetValue(Canvas.LeftProperty, x);
            textBoxSave.SetValue(Canvas.TopProperty, y + 2);
            // The box fills the rest of the row minus a 10-pixel margin, and is never negative.
            textBoxSave.Width = Math.Max(0, ActualWidth - x - 10);
            x = x + textBoxSave.Width;
        }
    }
}
