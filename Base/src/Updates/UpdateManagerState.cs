/*
 * Where the update manager stands: checking the server, the result of the check, and the steps of
 * downloading and preparing an update.
 */
namespace lanleLor.Base.Updates
{
    public enum UpdateManagerState
    {
        Initializing,
        ApplicationIsUpToDate,
        ApplicationIsNotUpToData,
        NoUpdate,
        Offline,
        StartingDownload,
        DownloadComplete,
        Verification,
        Preparing,
        ReadyToInstall
    }
}
