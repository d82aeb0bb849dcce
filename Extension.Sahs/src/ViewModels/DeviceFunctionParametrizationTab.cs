/*
 * Provides the tab that hosts device function parametrization. Entering the tab adds the revoke
 * menu, clears cyclical telegrams, builds a new parametrization view model and fills its rows,
 * then shows the ETS help page. Leaving reverses these steps and drops the view model, so OnEnter
 * must run before OnLeave.
 */
using Extension.Elvotix.Communication.Services.Interfaces;
using Extension.Elvotix.Devices;
using Extension.Elvotix.Localization;
using Extension.Elvotix.Model;
using Extension.Elvotix.ViewModels.Overview;
using lanleLor.Base.ViewModels;

namespace Extension.Elvotix.ViewModels
{
    public class DeviceFunctionParametrizationTab : TabItemViewModelBase
    {
        #region Fields

        private readonly SasDevice _device;
        private readonly ISahParameterServices _parameterServices;
        /// <summary>
        /// Holds a value only between OnEnter and OnLeave and is null otherwise.
        /// </summary>
        private DeviceFunctionParametrizationViewModel _deviceFunctionParametrizationViewModel;

        #endregion

        #region Properties

        public DeviceFunctionParametrizationViewModel DeviceFunctionParametrizationViewModel
        {
            get => _deviceFunctionParametrizationViewModel;
            private set
            {
                _deviceFunctionParametrizationViewModel = value;
                OnPropertyChanged("DeviceFunctionParametrizationViewModel");
            }
        }

        #endregion

        public DeviceFunctionParametrizationTab(SasDevice device, ISahParameterServices parameterServices)
        {
            Caption = LocalizableStrings.Messages["DeviceFunctionParametrization"].ToString();
            _device = device;
            _parameterServices = parameterServices;
        }

        public override void OnEnter()
        {
            base.OnEnter();
            _device.AddRevokeMenu();
            _device.ClearCyclicalTelegrams();
            // A new instance is built on every entry, so each visit starts from freshly added
            // rows.
            DeviceFunctionParametrizationViewModel = new DeviceFunctionParametrizationViewModel(_device, _parameterServices);
            DeviceFunctionParametrizationViewModel.AddRows();
            _device.DisplayHelp(HelpPage.ETS);
        }

        public override void OnLeave()
        {
            base.OnLeave();
            _device.RemoveRevokeMenu();
            _device.ClearCyclicalTelegrams();
            // Rows are removed before the reference is cleared; calling OnLeave without a prior
            // OnEnter would dereference null here.
            DeviceFunctionParametrizationViewModel.RemoveRows();
            DeviceFunctionParametrizationViewModel = null;
        }
    }
}
