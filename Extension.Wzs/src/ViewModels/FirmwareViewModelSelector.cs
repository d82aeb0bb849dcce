/*
 * Chooses which firmware page to show, either a full firmware view model for a supported sensor or
 * a not-supported view model, and exposes that choice as FirmwareViewModel. The choice is made at
 * construction from the model's ReadDateTimeConf. It is made once more when that property first
 * changes, and after that the selector stops listening. Page entry is passed to the chosen child,
 * and the firmware help page is shown.
 */
using System.ComponentModel;
using lanleLor.Wzs.Firmware;
using lanleLor.AnalogDevice;
using lanleLor.AnalogDevice.Communication.Parsers;
using lanleLor.AnalogDevice.Interfaces;
using lanleLor.Wzs.FirmwareUpdate;
using lanleLor.Wzs.Localization;
using lanleLor.Wzs.Model;
using Microsoft.Practices.Prism.Events;
using IHelpDisplayer = lanleLor.Base.Interfaces.IHelpDisplayer;
using System.Collections.Generic;
using System.Linq;
using lanleLor.Base.Help;

namespace lanleLor.Wzs.ViewModels
{
    public class FirmwareViewModelSelector : WzsViewModelBase, IChannelAssociatedElement
    {
        /// <summary>
        /// Typed as the base class so it can hold either kind of child.
        /// </summary>
        private WzsViewModelBase _firmwareViewModel;
        private readonly IFirmwareProvider _firmwareProvider;
        private readonly IFirmwareUpdateProgressLogger _firmwareUpdateProgressLogger;
        private readonly IChannelsListController _channelsListController;
        private readonly IEventAggregator _eventAggregator;
        private readonly IHelpDisplayer _helpDisplayer;

        public WzsViewModelBase FirmwareViewModel
        {
            get
            {
                return _firmwareViewModel;
            }

            set
            {
                _firmwareViewModel = value;
                OnPropertyChanged(() => FirmwareViewModel);
            }
        }

        public FirmwareViewModelSelector(IWzsModel model, IFirmwareProvider firmwareProvider,
            IFirmwareUpdateProgressLogger firmwareUpdateProgressLogger, IChannelsListController channelsListController, IEventAggregator eventAggregator,
            IHelpDisplayer helpDisplayer)
            : base(model)
        {
            this._firmwareProvider = firmwareProvider;
            this._firmwareUpdateProgressLogger = firmwareUpdateProgressLogger;
            this._channelsListController = channelsListController;
            this._eventAggregator = eventAggregator;
            this._helpDisplayer = helpDisplayer;
            // ReadDateTimeConf may still be null here, which gives the not-supported page until
            // the configuration arrives.
            FirmwareViewModel = CreateFirmwareUpdateViewModel(model.ReadDateTimeConf);
            Model.PropertyChanged += ModelPropertyChanged;
            Caption = Localization.LocalizableStrings.Messages["FirmwareOverview"].ToString();
        }

        public override void Dispose()
        {
            Model.PropertyChanged -= ModelPropertyChanged;
            FirmwareViewModel.Dispose();
        }

        private WzsViewModelBase CreateFirmwareUpdateViewModel(ReadDateTimeConf readDateTimeConf)
        {
            // Updates are offered only when the configuration is known, the sensor type is
            // ADST_WESA and the model's firmware version is not "0.0"; if any of these fails, the
            // not-supported page is built.
            if (readDateTimeConf == null || readDateTimeConf.SensorType != AnalogDetectedSensorType.ADST_WESA || Model.FirmwareVersion == "0.0")
            {
                return new FirmwareUpdateNotSupportedViewModel(Model);
            }
            return new FirmwareViewModel(Model, _firmwareProvider, _firmwareUpdateProgressLogger, _channelsListController, _eventAggregator)
            {
                Caption = LocalizableStrings.Messages["FirmwareOverview"].ToString()
            };
        }

        private void ModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The first ReadDateTimeConf change rebuilds the child and unsubscribes, so later
            // changes keep the page built here.
            if (e.PropertyName == "ReadDateTimeConf")
            {
                FirmwareViewModel.Dispose();
                FirmwareViewModel = CreateFirmwareUpdateViewModel(Model.ReadDateTimeConf);
                Model.PropertyChanged -= ModelPropertyChanged;
            }
        }

        public IEnumerable<byte> GetAssociatedAnalogInputChannels()
        {
            return Enumerable.Empty<byte>();
        }
        
        public override void OnEnter()
        {
            // Passed to the current child first, so a FirmwareViewModel child re-reads its cached
            // version fields on every entry.
            FirmwareViewModel.OnEnter();
            _helpDisplayer.DisplayHelp(HelpUtils.GetHelpSource("lanleLor.Wzs.Help.WzsHelpFirmware_{0}.html"));
        }
    }
}
