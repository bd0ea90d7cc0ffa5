// Stand-in for Ionic's FolderBrowserDialogEx, which no registry here serves: hands on to the
// Windows Forms folder browser.
using System.Windows.Forms;

namespace Ionic.Utils
{
    public class FolderBrowserDialogEx
    {
        public string SelectedPath { get; private set; }

        public DialogResult ShowDialog()
        {
            using (var dialog = new FolderBrowserDialog())
            {
                var result = dialog.ShowDialog();
                SelectedPath = dialog.SelectedPath;
                return result;
            }
        }
    }
}
