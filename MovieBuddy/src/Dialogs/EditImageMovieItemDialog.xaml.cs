/*
 * A window for editing the name and image of a movie item. The constructor fills the title, name
 * box and file picker. Picking a file updates the preview. Save raises SaveClicked with the
 * current name and image path before closing, while Cancel closes without raising it.
 */
using System;
using System.Windows;
using MovieBuddy.Controls;
using MovieBuddy.Helpers;

namespace MovieBuddy.Dialogs
{
    /// <summary>
    /// Interaction logic for EditImageMovieItemDialog.xaml
    /// </summary>
    public partial class EditImageMovieItemDialog
    {
        public class SaveButtonClickedEventArgs : EventArgs
        {
            public readonly String Name;

            public readonly String Image;

            public SaveButtonClickedEventArgs( String name, String image )
            {
                Name  = name;
                Image = image;
            }
        }

        public event EventHandler<SaveButtonClickedEventArgs> SaveClicked;

        public EditImageMovieItemDialog( String type, String name, String imageFile )
        {
            InitializeComponent();
            Title = $"Edit {type} {name}";
            nameBox.Text = name;
            imageFilePicker.FileName = imageFile;
        }

        private void ImagePicked( object sender, FilePickerUpdatedEventArgs e )
        {
            // A null NewFileInfo clears the preview instead of looking up an image.
            imagePreview.Source = e.NewFileInfo == null
                    ? null
                    : ImageCache.GetImage( e.NewFileInfo.FullName );
        }

        private void CancelButtonClick( object sender, RoutedEventArgs e )
        {
            Close();
        }

        private void SaveButtonClick( object sender, RoutedEventArgs e )
        {
            // With no subscribers nothing is reported, so callers must attach SaveClicked before
            // the user presses Save.
            SaveClicked?.Invoke( this,
                                 new SaveButtonClickedEventArgs( nameBox.Text,
                                                                 imageFilePicker.FileName ) );
            Close();
        }
    }
}
