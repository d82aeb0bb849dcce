/*
 * Provides the device status details tab. The constructor resolves the shutter, switching and
 * security services once from the parameter services. On entry the tab shows the revoke menu,
 * clears cyclical telegrams, builds a details overview with its rows and only then requests the
 * status values from the device. On leave it tears the overview down in reverse order.
 */
using Extension.Elvotix.Communication.Services.Interfaces;
using Extension.Elvotix.Devices;
using Extension.Elvotix.Localization;
using Extension.Elvotix.Model;
using Extension.Elvotix.ViewModels.Overview;
using lanleLor.Base.ViewModels;

namespace Extension.Elvotix.ViewModels
{
    public class DeviceStatusDetailsViewModelTab : TabItemViewModelBase
    {
        #region Fields

        private readonly SasDevice _device;
        private readonly ISahParameterServices _parameterServices;
        private readonly IShutterService _shutterService;
        private readonly ISwitchingService _switchingService;
        private readonly ISecurityService _securityService;
        /// <summary>
        /// Set in OnEnter and cleared in OnLeave.
        /// </summary>
        private DetailsOverviewViewModel _overview;

        #endregion

        #region Properties

        public DetailsOverviewViewModel Overview
        {
            get => _overview;
            private set
            {
                _overview = value;
                OnPropertyChanged("Overview");
            }
        }

        #endregion

        public DeviceStatusDetailsViewModelTab(SasDevice device, ISahParameterServices parameterServices)
        {
            _device = device;
            _parameterServices = parameterServices;
            _shutterService = parameterServices.GetService<IShutterService>();
            _switchingService = parameterServices.GetService<ISwitchingService>();
            _securityService = parameterServices.GetService<ISecurityService>();
            Caption = LocalizableStrings.Messages["DeviceStatusDetails"].ToString();
        }

        public override void OnEnter()
        {
            base.OnEnter();

            _device.AddRevokeMenu();
            _device.ClearCyclicalTelegrams();
            Overview = new DetailsOverviewViewModel(_device, _parameterServices);
            Overview.AddRows();

            ReadStatusDetails();
            _device.DisplayHelp(HelpPage.DeviceStatusDetails);
        }

        public override void OnLeave()
        {
            base.OnLeave();
            _device.RemoveRevokeMenu();
            // The overview is told to leave and its rows are removed before the reference is
            // dropped; cyclical telegrams are cleared last.
            Overview.OnLeave();
            Overview.RemoveRows();
            Overview = null;
            _device.ClearCyclicalTelegrams();
        }

        /// <summary>
        /// Only issues read requests and returns nothing; the five switching reads always run,
        /// while the six shutter reads run only when the device reports a shutter function.
        /// </summary>
        private void ReadStatusDetails()
        {
            _switchingService.ReadAllSwitchingStatus();
            _switchingService.ReadSwitchingAllStatusesOfOperation();
            _switchingService.ReadAllLoadSheddingStages();
            _switchingService.ReadAllTimeFunctionEnabled();
            _switchingService.ReadAllPriorityStates();

            // Devices without a shutter function skip every blind, slat, sun protection and
            // weather alarm read.
            if (_device.Capabilities.HasShutterFunction)
            {
                _shutterService.ReadAllBlindsPosition();
                _shutterService.ReadAllSlatsPosition();
                _shutterService.ReadShutterAllSlatusesOfOperation();
                _shutterService.ReadAllSunProtectionStatuses();
                _shutterService.ReadAllWeatherSafetyAlarmsMask1();
                _shutterService.ReadAllWeatherSafetyAlarmsMask2();
            }
        }
    }
}
