/*
 * Asks the user which file to open with the standard open dialog. The given file name may carry
 * a folder, which the dialog opens in.
 */
using System.IO;
using lanleLor.Base.Interfaces;
using Microsoft.Win32;

namespace lanleLor.GUI
{
    public class LoadFileDialogService : ILoadFileDialogService
    {
        public string FileName { get; private set; }

        public bool? ShowDialog(string fileName, string defaultExtension, string filter = null)
        {
            var dialog = new OpenFileDialog
            {
                FileName = Path.GetFileName(fileName ?? string.Empty),
                DefaultExt = defaultExtension,
                CheckFileExists = true
            };
            if (!string.IsNullOrEmpty(filter))
                dialog.Filter = filter;
            var directory = string.IsNullOrEmpty(fileName) ? null : Path.GetDirectoryName(fileName);
            if (!string.IsNullOrEmpty(directory))
                dialog.InitialDirectory = directory;

            var result = dialog.ShowDialog();
            FileName = dialog.FileName;
            return result;
        }
    }
}
