/*
 * Lets the user pick a file or folder path, either by typing it or through a browse dialog, and
 * reports when that path points to an existing file or folder. The browse handler only writes the
 * chosen path into the text box. The text-changed handler checks the path, colours the box to
 * match and raises FileUpdated through InvokeFileUpdated. lastFileInfo holds the last valid path,
 * so the handler can tell when a null "cleared" event is needed.
 */
using System;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Controls;
using System.Windows;
using Ionic.Utils;
using Microsoft.Win32;
using DialogResult = System.Windows.Forms.DialogResult;

namespace MovieBuddy.Controls
{
    public partial class FilePicker
    {
        /// <summary>
        /// Set only while the text names an existing file or folder; null otherwise.
        /// </summary>
        private FileInfo lastFileInfo;
        private string extensions;
        private string typeDescription;

        public event EventHandler<FilePickerUpdatedEventArgs> FileUpdated;

        public FilePicker()
        {
            InitializeComponent();
        }

        public bool IsForImages { get; set; }
        public bool IsForFolders { get; set; }

        public void SetExtensions(string description, string fileExtensions)
        {
            typeDescription = description;
            extensions = fileExtensions;
        }

        /// <summary>
        /// Folder mode ignores the extension settings entirely; file mode builds the dialog filter
        /// from them.
        /// </summary>
        private void BrowseClick(object sender, RoutedEventArgs e)
        {
            if (IsForFolders)
            {
                var dlg = new FolderBrowserDialogEx();
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    textBox.Text = dlg.SelectedPath;
                }
            }
            else
            {
                var dlg = new OpenFileDialog();

                // Image mode overwrites whatever SetExtensions stored, on every browse, with the
                // extensions of all installed image encoders.
                if (IsForImages)
                {
                    extensions = string.Join("; ", ImageCodecInfo.GetImageEncoders().Select(enc => enc.FilenameExtension));
                    typeDescription = "Image Files";
                }

                if (!string.IsNullOrEmpty(extensions))
                {
                    // For description "Images" and extensions "*.png" the filter becomes
                    // "Images(*.png) | *.png | All Files | *.*", with the chosen type first and an
                    // all-files fallback.
                    dlg.Filter = typeDescription + "(" +
                                 extensions +
                                 ") | " + extensions + " | All Files | *.*";
                }

                if (dlg.ShowDialog(Window.GetWindow(this)) == true)
                {
                    textBox.Text = dlg.FileName;
                }
            }
        }

        private void TextChangedHandler(object sender, TextChangedEventArgs e)
        {
            // Files are checked by default; folder mode swaps in a directory check, so one code
            // path serves both modes.
            Func<string, bool> matchFunc = File.Exists;
            if (IsForFolders)
                matchFunc = Directory.Exists;

            var text = FileName;

            // Whitespace-only text trims to empty, so it counts as blank (white) rather than
            // invalid (pink).
            if (string.IsNullOrEmpty(text))
            {
                textBox.Background = System.Windows.Media.Brushes.White;
                // The null event fires only when a valid path is being lost, so repeated blank or
                // bad text does not raise duplicate resets.
                if (lastFileInfo != null)
                    InvokeFileUpdated(new FilePickerUpdatedEventArgs(null)); // reset image

                lastFileInfo = null;
            }
            else if (matchFunc(textBox.Text.Trim()))
            {
                textBox.Background = System.Windows.Media.Brushes.LightGreen;
                lastFileInfo = new FileInfo(textBox.Text.Trim());
                // Raised on every change that still names an existing path, even when the path is
                // unchanged.
                InvokeFileUpdated(new FilePickerUpdatedEventArgs(lastFileInfo));
            }
            else
            {
                textBox.Background = System.Windows.Media.Brushes.LightPink;
                if (lastFileInfo != null)
                    InvokeFileUpdated(new FilePickerUpdatedEventArgs(null)); // reset image

                lastFileInfo = null;
            }
        }

        public string FileName
        {
            get { return textBox.Text.Trim(); }
            set { textBox.Text = value; }
        }

        public void InvokeFileUpdated(FilePickerUpdatedEventArgs e)
        {
            // Copying the delegate first means a handler that unsubscribes between the null check
            // and the call cannot cause a null invoke.
            var handler = FileUpdated;
            if (handler != null) handler(this, e);
        }
    }
}
