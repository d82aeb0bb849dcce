/*
 * Asks the user which file to open.
 */
namespace lanleLor.Base.Interfaces
{
    public interface ILoadFileDialogService
    {
        string FileName { get; }

        bool? ShowDialog(string fileName, string defaultExtension, string filter = null);
    }
}
