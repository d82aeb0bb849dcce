/*
 * Contract for getting an update's description, its zipped update package and that package's
 * checksum.
 */
using Ionic.Zip;
using lanleLor.Base.Interfaces;

namespace lanleLor.Update.Interfaces
{
    public interface IUpdateDownloader
    {
        IUpdateDescription GetUpdateDescription();
        ZipFile DownloadZipUpdateFile();
        string GetZipChecksum();
    }
}
