// Stand-in for the WPF Toolkit's AutoCompleteBox, which no registry here serves: a text box with a
// drop-down of the ItemsSource entries that ItemFilter accepts for the typed text, shown by name.
using System;
using System.Collections;
using System.Linq;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace System.Windows.Controls
{
    public class AutoCompleteBox : TextBox
    {
        private readonly ListBox list = new ListBox { DisplayMemberPath = "Name" };
        private readonly Popup popup;

        public event RoutedPropertyChangedEventHandler<bool> DropDownClosed;

        public AutoCompleteBox()
        {
            popup = new Popup { Child = list, PlacementTarget = this, Placement = PlacementMode.Bottom };
            popup.Closed += (s, e) => DropDownClosed?.Invoke(this, new RoutedPropertyChangedEventArgs<bool>(true, false));
            // Handling the press keeps the focus in the text box while an entry is picked.
            list.PreviewMouseLeftButtonDown += (s, e) =>
            {
                var entry = ItemsControl.ContainerFromElement(list, (DependencyObject)e.OriginalSource) as ListBoxItem;
                if (entry == null) return;
                e.Handled = true;
                Pick(entry.Content);
            };
            LostFocus += (s, e) => IsDropDownOpen = false;
        }

        public IEnumerable ItemsSource { get; set; }

        public Func<string, object, bool> ItemFilter { get; set; }

        public object SelectedItem { get; private set; }

        public bool IsDropDownOpen
        {
            get { return popup.IsOpen; }
            set { popup.IsOpen = value; }
        }

        private void Pick(object item)
        {
            SelectedItem = item;
            IsDropDownOpen = false;
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            SelectedItem = null;
            if (Text.Length == 0 || ItemsSource == null)
            {
                IsDropDownOpen = false;
                return;
            }
            list.ItemsSource = ItemsSource.Cast<object>().Where(i => ItemFilter(Text, i)).ToList();
            IsDropDownOpen = list.Items.Count > 0;
        }

        /// <summary>
        /// With the drop-down open, Up and Down move through the entries, Enter picks the
        /// highlighted one and Escape closes it.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (!IsDropDownOpen) return;
            if (e.Key == Key.Down || e.Key == Key.Up)
            {
                var index = list.SelectedIndex + (e.Key == Key.Down ? 1 : -1);
                list.SelectedIndex = Math.Max(-1, Math.Min(index, list.Items.Count - 1));
                e.Handled = true;
            }
            else if (e.Key == Key.Return && list.SelectedItem != null)
            {
                Pick(list.SelectedItem);
                e.Handled = true;
            }
            else if (e.Key == Key.Escape)
            {
                IsDropDownOpen = false;
                e.Handled = true;
            }
        }
    }
}
