/*
 * Fills the overview rows for newer firmware from group status responses and level lists, turning
 * numeric codes into AdditionalFunctionStatus values and localized function names. Unlike the
 * old-firmware variant, its constructor does not initialize the rows. Initialize must be called
 * with the firmware version so each row learns whether editable properties apply in configuration
 * mode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Extension.DALI.Localization;
using Extension.DALI.Model;
using lanleLor.Base.Interfaces;
using lanleLor.Talmevio.Communication;
using Microsoft.Practices.Prism.Events;

namespace lanleLor.Talmevio.ViewModels.All
{
    public class AllViewModelNewProperties : AllViewModelBase
    {
        public AllViewModelNewProperties(IEventAggregator eventAggregator, LightDeviceDescription description, DaliCommandsManager commandsManager, IDispatcherService dispatcherService)
            : base(eventAggregator, description, commandsManager, dispatcherService)
        {
        }

        public void Initialize(System.Version firmwareVersion)
        {
            Items.ForEach(i => i.Initialize(AllViewParams.HasEditablePropertiesInConfigurationMode(firmwareVersion)));
        }

        /// <summary>
        /// A function that is not the group's current one is Disabled whatever its status code.
        /// Otherwise codes 0 to 3 map to Available, Deactivated, Activated and WarningDeactivating,
        /// and any other code maps to Disabled.
        /// </summary>
        protected AdditionalFunctionStatus GetStatus(int status, int currentFunction, int expectedFunction)
        {
            if (currentFunction != expectedFunction)
                return AdditionalFunctionStatus.Disabled;

            switch (status)
            {
                case 0:
                    return AdditionalFunctionStatus.Available;
                case 1:
                    return AdditionalFunctionStatus.Deactivated;
                case 2:
                    return AdditionalFunctionStatus.Activated;
                case 3:
                    return AdditionalFunctionStatus.WarningDeactivating;
                default:
                    return AdditionalFunctionStatus.Disabled;
            }
        }

        /// <summary>
        /// The levels cover a slice of groups starting at offset: offset 8 with three levels
        /// updates rows 8, 9 and 10. Items must have a row for every index reached.
        /// </summary>
        public override void SetGroupLevels(byte channel, IEnumerable<int> levels, int offset)
        {
            var arrayOfLevels = levels as int[] ?? levels.ToArray();
            Enumerable.Range(0, arrayOfLevels.Length).ToList().ForEach(i =>
            {
                Items[i + offset].BrightnessLevel.SetValue(arrayOfLevels[i]);
            });
        }

        /// <summary>
        /// Response i belongs to row i + offset, with the same slice rule as SetGroupLevels.
        /// </summary>
        public override void OnGroupStatus(byte channel, IEnumerable<KNXGroupResponse> groupResponse, byte offset)
        {
            Enumerable.Range(0, groupResponse.Count()).ToList().ForEach(i =>
             {
                 SetStatus(groupResponse.ElementAt(i), Items[i + offset]);
             });
        }

        /// <summary>
        /// AdditionalFunction selects Slave (1), Sequence (2) or LightController (3). With
        /// AdditionalFunction 2 and status 2, Sequence becomes Activated and the other two become
        /// Disabled. Staircase is derived separately from StaircaseLightning and its own status, so
        /// it can be enabled alongside another function.
        /// </summary>
        private void SetStatus(KNXGroupResponse response, AllRowViewModel item)
        {
            item.Slave.AdditionalFunctionStatus = GetStatus(response.AdditionalFunctionStatus, response.AdditionalFunction, 1);
            item.Sequence.AdditionalFunctionStatus = GetStatus(response.AdditionalFunctionStatus, response.AdditionalFunction, 2);
            item.LightController.AdditionalFunctionStatus = GetStatus(response.AdditionalFunctionStatus, response.AdditionalFunction, 3);
            item.Staircase.AdditionalFunctionStatus = GetStatus(response.StaircaseLightningStatus, response.StaircaseLightning, 1);

            // IsActive is cleared here and set to true below only for the current functions.
            item.Staircase.IsActive = false;
            item.Slave.IsActive = false;
            item.Sequence.IsActive = false;
            item.LightController.IsActive = false;
            if (response.StaircaseLightning == 1)
            {
                item.Staircase.IsActive = true;
            }

            // Code 0 is the plain switch/dim actuator and marks no extra function active. Unknown
            // codes show the "-" placeholder.
            switch (response.AdditionalFunction)
            {
                case 0:
                    item.Function = (string)LocalizableStrings.Messages["SwitchDimActuator"];
                    break;
                case 1:
                    item.Function = (string)LocalizableStrings.Messages["SlaveMode"];
                    item.Slave.IsActive = true;
                    break;
                case 2:
                    item.Function = (string)LocalizableStrings.Messages["Sequence"];
                    item.Sequence.IsActive = true;
                    break;
                case 3:
                    item.Function = (string)LocalizableStrings.Messages["LightControl"];
                    item.LightController.IsActive = true;
                    break;
                default:
                    item.Function = InactiveStatus;
                    break;
            }
        }
    }
}
