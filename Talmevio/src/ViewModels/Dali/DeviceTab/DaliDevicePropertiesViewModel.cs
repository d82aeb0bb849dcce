/*
 * Holds the gateway settings shown on the device-properties panel: four tri-state switches and a
 * power-supply status, each of which notifies the bound view when it changes. The constructor uses
 * the device description and a support flag from the owning device view model to decide which
 * setting starts as false and which panels appear. The visibilities are fixed at construction and
 * never change afterwards.
 */
using lanleLor.Base.ViewModels;
using lanleLor.GUI.Controls;
using Extension.DALI.Model;
using System.Windows;
using Status = lanleLor.GUI.Controls.Status;

namespace lanleLor.Talmevio.ViewModels.Dali.DeviceTab
{
    public class DaliDevicePropertiesViewModel : ViewModelBase
    {
        #region Private fields

        private bool? _testButtonOperationLocked;

        private bool? _automaticAddressing;

        private bool? _autoAssignmentToLastGroup;

        private bool? _manualOperationActive;

        private Status _daliGatewayPowerSupplyStatus;

        #endregion

        /// <summary>
        /// When property 219 is unsupported, AutoAssignmentToLastGroup starts as false; otherwise
        /// it keeps null, the unset value of the nullable field.
        /// </summary>
        public DaliDevicePropertiesViewModel(bool isProperty219Supported, LightDeviceDescription lightDeviceDescription)
        {
            if (!isProperty219Supported)
            {
                AutoAssignmentToLastGroup = false;
            }

            // New-generation devices hide both automatic addressing and last-group assignment, but
            // the backing values can still be set.
            AutomaticAddressingVisibility = lightDeviceDescription.IsDaliNewGeneration
                ? Visibility.Collapsed
                : Visibility.Visible;

            AutoAssignmentToLastGroupVisibility = lightDeviceDescription.IsDaliNewGeneration
                ? Visibility.Collapsed
                : Visibility.Visible;
        }

        public Visibility AutomaticAddressingVisibility { get; }

        public Visibility AutoAssignmentToLastGroupVisibility { get; }

        /// <summary>
        /// Each nullable setter returns early when the value is unchanged, so null-to-null or
        /// true-to-true assignments raise no notification.
        /// </summary>
        public bool? AutoAssignmentToLastGroup
        {
            get { return _autoAssignmentToLastGroup; }
            set
            {
                if (_autoAssignmentToLastGroup == value)
                    return;

                _autoAssignmentToLastGroup = value;
                OnPropertyChanged(() => AutoAssignmentToLastGroup);
            }
        }

        public bool? AutomaticAddressing
        {
            get { return _automaticAddressing; }
            set
            {
                if (_automaticAddressing == value)
                    return;

                _automaticAddressing = value;
                OnPropertyChanged(() => AutomaticAddressing);
            }
        }

        public bool? TestButtonOperationLocked
        {
            get { return _testButtonOperationLocked; }
            set
            {
                if (_testButtonOperationLocked == value)
                    return;

                _testButtonOperationLocked = value;
                OnPropertyChanged(() => TestButtonOperationLocked);
            }
        }

        public bool? ManualOperationActive
        {
            get { return _manualOperationActive; }
            set
            {
                if (_manualOperationActive == value)
                    return;

                _manualOperationActive = value;
                OnPropertyChanged(() => ManualOperationActive);
            }
        }
        
        /// <summary>
        /// Unlike the other setters, this one has no equality check, so every assignment raises a
        /// notification even when the status is the same.
        /// </summary>
        public Status DaliGatewayPowerSupplyStatus
        {
            get { return _daliGatewayPowerSupplyStatus; } set
            {
                _daliGatewayPowerSupplyStatus = value;
                OnPropertyChanged(() => DaliGatewayPowerSupplyStatus);
            }
        }
    }
}
