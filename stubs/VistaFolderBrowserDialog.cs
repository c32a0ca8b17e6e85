// Stand-in for the folder picker of the Vista-style dialog library, which no registry here
// serves. It hands on to the Windows Forms FolderBrowserDialog.
using System;
using System.Windows.Forms;

namespace rEASYze
{
    public class VistaFolderBrowserDialog
    {
        public string SelectedPath { get; set; } = string.Empty;

        /// <summary>
        /// Shows the folder picker; SelectedPath holds the chosen folder after OK. The owner handle
        /// is not used.
        /// </summary>
        public bool? ShowDialog(IntPtr owner)
        {
            using (FolderBrowserDialog dialog = new FolderBrowserDialog())
            {
                dialog.SelectedPath = this.SelectedPath;
                if (dialog.ShowDialog() != DialogResult.OK)
                {
                    return false;
                }
                this.SelectedPath = dialog.SelectedPath;
                return true;
            }
        }
    }
}
