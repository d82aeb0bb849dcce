/*
 * Writes display-ready slat fields onto a dynamically typed bus reading, copying the raw value
 * when Mode is 0 and a dash for any other Mode.
 */
namespace lanleLor.Lanvaza.ViewModels
{
    using lanleLor.Base.ViewModels;

    internal sealed partial class LanvazaViewModel : ViewModelBase
    {
        /// <summary>
        /// Processes the time it takes to turn the slat.
        /// </summary>
        /// <param name="read">The value from the bus.</param>
        private void ProcessSlatTurnTime(dynamic read)
        {
            // Members on read are resolved at run time, so the result is either the string "-"
            // (e.g. Mode 2) or whatever type SlatTurnTime holds.
            read.SlatTurnTimeProcessed = read.Mode != 0 ? "-" : read.SlatTurnTime;
        }

        /// <summary>
        /// Processes the amount of steps to turn the slats.
        /// </summary>
        /// <param name="read">The value from the bus.</param>
        private void ProcessSlatSteps(dynamic read)
        {
            // Uses the same Mode test as the turn time, so both fields are shown or dashed
            // together.
            read.SlatStepsProcessed = read.Mode != 0 ? "-" : read.SlatSteps;
        }
    }
}
