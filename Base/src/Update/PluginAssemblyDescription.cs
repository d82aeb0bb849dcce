/*
 * A plug-in as the updates tree shows it; its state follows from the installed and the offered
 * version.
 */
using lanleLor.Utils;

namespace lanleLor.Update
{
    public class PluginAssemblyDescription : AssemblyDescription
    {
        /// <summary>
        /// Not installed, or older than offered: RequiresUpdate; nothing offered: Unknown.
        /// </summary>
        public void UpdateAssemblyState()
        {
            if (NewVersion == null)
                AssemblyState = AssemblyState.Unknown;
            else if (Version == null || Version < NewVersion)
                AssemblyState = AssemblyState.RequiresUpdate;
            else
                AssemblyState = AssemblyState.UpToDate;
            HasToBeSelected = false;
            Selected = AssemblyState == AssemblyState.RequiresUpdate;
        }
    }
}
