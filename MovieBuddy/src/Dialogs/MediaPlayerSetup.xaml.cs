/*
 * Lets the user set the VLC executable path and the VLC file text. Both are loaded from
 * application settings on open and written back on Save.
 */
using System.Windows;
using MovieBuddy.Properties;

namespace MovieBuddy.Dialogs
{
    /// <summary>
    /// Interaction logic for MediaPlayerSetup.xaml
    /// </summary>
    public partial class MediaPlayerSetup
    {
        public MediaPlayerSetup()
        {
            InitializeComponent();
            vlcPicker.FileName = Settings.Default.VLCLocation;
            vlcFiles.Text      = Settings.Default.VLCFiles;
        }

        private void CancelPressed( object sender, RoutedEventArgs e )
        {
            Close();
        }

        private void SavePressed( object sender, RoutedEventArgs e )
        {
            // An empty picker keeps the stored VLC location, but the file text is always
            // overwritten, even when blank.
            if( !string.IsNullOrEmpty( vlcPicker.FileName ) )
            {
                Settings.Default.VLCLocation = vlcPicker.FileName;
            }

            Settings.Default.VLCFiles = vlcFiles.Text;
            Settings.Default.Save();
            Close();
        }
    }
}
