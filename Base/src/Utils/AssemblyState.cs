/*
 * Update state of an assembly compared with the version the update server offers.
 */
namespace lanleLor.Utils
{
    public enum AssemblyState
    {
        Unknown,
        VersionMatch,
        VersionMismatch,
        UpToDate,
        RequiresUpdate,
        Valid,
        NewVersions,
        Outdated,
        OldVersions
    }
}
