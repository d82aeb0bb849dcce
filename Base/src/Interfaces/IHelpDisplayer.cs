/*
 * Shows a help page in the help panel.
 */
using System;

namespace lanleLor.Base.Interfaces
{
    public interface IHelpDisplayer
    {
        IHelpUtils HelpUtils { get; }

        void DisplayHelp(Uri helpUri);
    }
}
