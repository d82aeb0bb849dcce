/*
 * Receives warnings to report and later to dismiss.
 */
using Extension.DALI.Model.Warnings;

namespace Extension.DALI.Interfaces
{
    public interface IWarningSink
    {
        void Report(Warning warning);
        void Dismiss(Warning warning);
    }
}
