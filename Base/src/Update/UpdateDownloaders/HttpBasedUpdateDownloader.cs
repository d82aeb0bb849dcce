/*
 * Fetches updates from the update source over HTTP: the release's description
 * (UpdateDescription.xml), its package (a zip) and the package's checksum ("<package>.sha256").
 * Files go to the temporary folder; the progress of a package download is reported in percent.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Ionic.Zip;
using lanleLor.Base.Interfaces;
using lanleLor.Utils;

namespace lanleLor.Update.UpdateDownloaders
{
    public class HttpBasedUpdateDownloader : Interfaces.IUpdateDownloader, Base.Interfaces.DownloadInterfaces.IUpdateDownloader
    {
        public const string ChecksumExtension = ".sha256";

        private readonly IFileDownloader _fileDownloader;
        /// <summary>
        /// Set by GetUpdateDescription and reused by the package download and the checksum, so both
        /// refer to the same release until the description is fetched again.
        /// </summary>
        private UpdateDescription _description;

        public HttpBasedUpdateDownloader(IFileDownloader fileDownloader)
        {
            _fileDownloader = fileDownloader;
        }

        public event EventHandler<int> DownloadProgressChanged;

        public IUpdateDescription GetUpdateDescription()
        {
            _description = Download(UpdateDescription.FileName, ReadDescription);
            return _description;
        }

        public ZipFile DownloadZipUpdateFile()
        {
            // Only 0 and 100 are reported; nothing in between is reported while the copy runs.
            var package = (_description ?? (UpdateDescription)GetUpdateDescription()).Package;
            DownloadProgressChanged?.Invoke(this, 0);
            // The package is kept in the temporary folder under its own file name, e.g.
            // "releases/Pkg.zip" becomes "Pkg.zip" there, because the returned ZipFile reads from
            // that file.
            var file = Path.Combine(Path.GetTempPath(), Path.GetFileName(package));
            _fileDownloader.CopyFromTo(package, file);
            DownloadProgressChanged?.Invoke(this, 100);
            return ZipFile.Read(file);
        }

        public string GetZipChecksum()
        {
            var package = (_description ?? (UpdateDescription)GetUpdateDescription()).Package;
            // The checksum sits beside the package, e.g. "Pkg.zip.sha256"; surrounding whitespace
            // and a trailing newline are trimmed off.
            return Download(package + ChecksumExtension, file => File.ReadAllText(file).Trim());
        }

        /// <summary>
        /// Unlike GetUpdateDescription this neither reads nor sets the cached description; progress
        /// is reported only after a successful read, and a failure faults the task.
        /// </summary>
        public Task<IUpdateDescription> GetUpdateDescriptionAsync(string uri, IProgress<int> progress)
        {
            return Task.Run(() =>
            {
                IUpdateDescription description = Download(uri, ReadDescription);
                progress?.Report(100);
                return description;
            });
        }

        private static UpdateDescription ReadDescription(string file)
        {
            using (var stream = File.OpenRead(file))
            {
                return (UpdateDescription)UpdateDescription.Serializer.Deserialize(stream);
            }
        }

        private T Download<T>(string location, Func<string, T> read)
        {
            // GetTempFileName creates the file; the finally block deletes it whether read succeeds
            // or throws, so read must be done with the file before it returns, as ReadDescription
            // is when it disposes its stream.
            var file = Path.GetTempFileName();
            try
            {
                _fileDownloader.CopyFromTo(location, file);
                return read(file);
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
