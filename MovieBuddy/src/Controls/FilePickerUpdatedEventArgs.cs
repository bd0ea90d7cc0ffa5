/*
 * Event data that hands a file picker's newly chosen file, as a FileInfo, to its update handlers.
 */
using System;
using System.IO;

namespace MovieBuddy.Controls
{
    public class FilePickerUpdatedEventArgs : EventArgs
    {
        public readonly FileInfo NewFileInfo;

        public FilePickerUpdatedEventArgs(FileInfo newFileInfo)
        {
            NewFileInfo = newFileInfo;
        }
    }
}
