/*
 * Asks the user where to save a file.
 */
namespace lanleLor.Base.Interfaces
{
    public interface ISaveFileDialogService
    {
        string FileName { get; }

        /// <summary>
        /// One-based index of the filter the user chose.
        /// </summary>
        int FilterIndex { get; }

        bool? ShowDialog(string fileName, string defaultExtension, string filter = null);
    }
}
