/*
 * Asks the user where to save a file with the standard save dialog. The given file name may
 * carry a folder, which the dialog opens in.
 */
using System.IO;
using lanleLor.Base.Interfaces;
using Microsoft.Win32;

namespace lanleLor.GUI
{
    public class SaveFileDialogService : ISaveFileDialogService
    {
        public string FileName { get; private set; }

        public int FilterIndex { get; private set; }

        public bool? ShowDialog(string fileName, string defaultExtension, string filter = null)
        {
            var dialog = new SaveFileDialog
            {
                FileName = Path.GetFileName(fileName ?? string.Empty),
                DefaultExt = defaultExtension,
                AddExtension = true
            };
            if (!string.IsNullOrEmpty(filter))
                dialog.Filter = filter;
            var directory = string.IsNullOrEmpty(fileName) ? null : Path.GetDirectoryName(fileName);
            if (!string.IsNullOrEmpty(directory))
                dialog.InitialDirectory = directory;

            var result = dialog.ShowDialog();
            FileName = dialog.FileName;
            FilterIndex = dialog.FilterIndex;
            return result;
        }
    }
}
