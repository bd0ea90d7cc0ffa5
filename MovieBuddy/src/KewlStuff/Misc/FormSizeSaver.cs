using System;
using System.Globalization;
using System.Windows;

namespace KewlStuff.Misc
{
    public static class FormSizeSaver
    {
        /// <summary>
        /// Restores the bounds that load gives once the window is initialised, then hands the
        /// bounds to save whenever the window moves or is resized in its normal state.
        /// </summary>
        public static void RegisterForm(Window window, Func<string> load, Action<string> save)
        {
            window.SourceInitialized += (sender, e) =>
            {
                var saved = load();
                if (!string.IsNullOrEmpty(saved))
                {
                    var bounds = Rect.Parse(saved);
                    window.Left = bounds.Left;
                    window.Top = bounds.Top;
                    window.Width = bounds.Width;
                    window.Height = bounds.Height;
                }
                EventHandler changed = (s, a) =>
                {
                    if (window.WindowState == WindowState.Normal)
                        save(new Rect(window.Left, window.Top, window.Width, window.Height).ToString(CultureInfo.InvariantCulture));
                };
                window.LocationChanged += changed;
                window.SizeChanged += (s, a) => changed(s, a);
            };
        }
    }
}
