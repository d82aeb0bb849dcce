/*
 * Contract for copying a file from a source location to a local destination.
 */
namespace lanleLor.Utils
{
    public interface IFileDownloader
    {
        void CopyFromTo(string location, string destination);
    }
}
