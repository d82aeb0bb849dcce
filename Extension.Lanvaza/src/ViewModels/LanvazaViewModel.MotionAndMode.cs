/*
 * Turns a dynamic device read into display values: it copies the motion flag, merges three enable
 * flags into one presence flag, and switches mode-dependent controls.
 */
using lanleLor.Base.ViewModels;
using System.Windows;

namespace lanleLor.Lanvaza.ViewModels
{
    internal sealed partial class LanvazaViewModel : ViewModelBase
    {
        private void ProcessMotorInMotion(dynamic read)
        {
            read.MotorInMotionProcessed = read.MotorInMotion;
            UpdateUpperAndLowerPositions(read);
        }

        private void ProcessPresencesActiveAutomaticEnabledHeatingCoolingEnabled(dynamic read)
        {
            // All three flags must equal exactly 1, so 1,1,0 gives 0, and any other value such as
            // 2 also gives 0.
            read.PresencesActiveProcessed = (read.PresencesActive == 1 && read.AutomaticEnabled == 1 &&
                read.HeatingCoolingEnabled == 1) ? 1 : 0;
        }

        private void ProcessMode(dynamic read)
        {
            VentilationFlapsControlsVisibility = read.Mode == 2 ? Visibility.Visible : Visibility.Collapsed;
            // In mode 2 without SupportsInvertedOutput, only the flap controls become visible.
            InvertedOutputVisiblity = (read.Mode == 2 && SupportsInvertedOutput) ? Visibility.Visible : Visibility.Collapsed;
        }
    }
}
