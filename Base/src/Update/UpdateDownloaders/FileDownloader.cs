/*
 * Copies a file from the update source to a local path with a WebClient, resolving the location
 * against the configured source and logging each finished download.
 */
using System.Net;
using System.Net.Cache;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Logger;
using lanleLor.Utils;

namespace lanleLor.Update.UpdateDownloaders
{
    public class FileDownloader : IFileDownloader
    {
        private static readonly Logger Log = Logger.GetLogger();
        private readonly IUpdateConfiguration _configuration;

        public FileDownloader(IUpdateConfiguration configuration)
        {
            _configuration = configuration;
        }

        public virtual void CopyFromTo(string location, string destination)
        {
            // A relative location is combined with SourceLocation, and NoCacheNoStore makes every
            // call fetch fresh content instead of a cached copy.
            using (var downloader = new WebClient { BaseAddress = _configuration.SourceLocation, CachePolicy = new RequestCachePolicy(RequestCacheLevel.NoCacheNoStore) })
            {
                downloader.DownloadFile(location, destination);
                // Reached only when DownloadFile returns without throwing, so only finished
                // downloads are logged.
                Log.LogInfo("{0} file has been downloaded to {1}", location, destination);
            }
        }
    }
}
