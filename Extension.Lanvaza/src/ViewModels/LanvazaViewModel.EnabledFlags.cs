/*
 * Turns values from a dynamic parameter read into view-model state. Each handler compares one flag
 * with 1 and either sets an enable property or picks the travel-detection button label.
 */
namespace lanleLor.Lanvaza.ViewModels
{
    using lanleLor.Base.ViewModels;

    internal sealed partial class LanvazaViewModel : ViewModelBase
    {
		private void ProcessScenesEnabled(dynamic read)
		{
			// Scenes stay disabled while ScenesViewModel.IsEnabled is false, even when the
			// parameter reads 1.
			this.IsScenesEnabled
				= ((read.ScenesEnabled == 1) && ScenesViewModel.IsEnabled);
		}

		private void ProcessLockObjectEnabled(dynamic read)
		{
			this.IsBlockEnabled
				= (read.LockObjectEnabled == 1);
		}

		private void ProcessTravelDetectionEnabled(dynamic read)
		{
			// Any value other than 1 selects the reference-run label.
			this.TravelDetectionButtonText
				= (read.TravelDetectionEnabled == 1)
					? Localization.LocalizableStrings.Messages["TriggerTravelDetection"].ToString()
					: Localization.LocalizableStrings.Messages["TriggerReferenceMovement"].ToString();
		}

		private void ProcessParameterAndObjectsPos1_4Enabled(dynamic read)
		{
			this.IsPositionsEnabled
				= (read.ParameterAndObjectsPos1_4Enabled == 1);
		}

		private void ProcessLimitedTravelRangeByObjectEnabled(dynamic read)
		{
			this.IsLimitedTravelRangeEnabled
				= (read.LimitedTravelRangeByObjectEnabled == 1);
		}
    }
}
