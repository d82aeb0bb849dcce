/*
 * Downloads update descriptions from an address and reports the progress of a running download.
 * (The downloader of update packages is lanleLor.Update.Interfaces.IUpdateDownloader.)
 */
using System;
using System.Threading.Tasks;

namespace lanleLor.Base.Interfaces.DownloadInterfaces
{
    public interface IUpdateDownloader
    {
        /// <summary>
        /// Progress of the running download, in percent.
        /// </summary>
        event EventHandler<int> DownloadProgressChanged;

        /// <summary>
        /// Reads the description at the address; progress, when given, receives percentages.
        /// </summary>
        Task<IUpdateDescription> GetUpdateDescriptionAsync(string uri, IProgress<int> progress);
    }
}
