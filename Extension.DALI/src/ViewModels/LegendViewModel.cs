/*
 * Builds a legend tile from DeviceAddressViewModel to show sample device states. Configuration is
 * a dynamic ExpandoObject holding the visibilities Line0Visibility to Line9Visibility, which start
 * Hidden and are toggled by ShowLineCommand and HideLineCommand with a string line number.
 * Color-related indicators appear only when the device has light color control.
 */
using Extension.DALI.Model;
using lanleLor.Utils;
using Microsoft.Practices.Prism.Commands;
using System.Dynamic;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using Extension.DALI.Localization;

namespace Extension.DALI.ViewModels
{
    public class LegendViewModel : DeviceAddressViewModel
    {
        // FIELDS
        private readonly AddressesAndGroupsViewModel _parent;
        private readonly Interfaces.IDaliDevice _daliDevice;

        // PROPERTIES
        public dynamic Configuration { get;  }

        public ICommand ShowLineCommand { get; }

        public ICommand HideLineCommand { get; }

        public Visibility ColorFeaturesVisibility { get; }

        /// <summary>
        /// Each read builds a new sample device with id 15 in the error-or-unknown state, so
        /// callers never share or change one instance.
        /// </summary>
        internal DeviceAddressViewModel AddressWithError => new DeviceAddressViewModel(15, _daliDevice,  _parent, false)
        {
            LampStatus = LampStatus.DeviceErrorOrUnknown
        };

        // CTORS
        public LegendViewModel(byte id, Interfaces.IDaliDevice daliDevice, AddressesAndGroupsViewModel addressesAndGroups)
            : base(id, daliDevice, addressesAndGroups, true)
        {
            _parent = addressesAndGroups;
            _daliDevice = daliDevice;

            Configuration = new ExpandoObject();
            var d = (IDictionary<string, object>)Configuration;
            // Creates keys "Line0Visibility" through "Line9Visibility", so bindings to these names
            // resolve from the start.
            for (int i = 0; i < 10; i++)
            {
                d[$"Line{i}Visibility"] = Visibility.Hidden;
            }

            EmergencyConfiguration = EmergencyConfiguration.NonSelfTestAbleWithFixTest;
            HasFramingErrors = false;

            ColorFeaturesVisibility = daliDevice.Capabilities.HasLightColorControl ? Visibility.Visible : Visibility.Collapsed;

            EtsColorControlIndicatorVisibility = daliDevice.Capabilities.HasLightColorControl ? Visibility.Visible : Visibility.Collapsed;
            RuntimeColorControlIndicatorVisiblity = daliDevice.Capabilities.HasLightColorControl ? Visibility.Visible : Visibility.Collapsed;
            IsLegend = Visibility.Visible;

            // A parameter of "3" sets "Line3Visibility"; a value outside 0–9 adds a new key
            // instead of failing.
            ShowLineCommand = new DelegateCommand<string>(ShowLine);
            HideLineCommand = new DelegateCommand<string>(HideLine);
        }

        // METHODS
        private void ShowLine(string number)
        {
            ((IDictionary<string, object>)Configuration)["Line" + number + "Visibility"] = Visibility.Visible;
        }

        private void HideLine(string number)
        {
            ((IDictionary<string, object>)Configuration)["Line" + number + "Visibility"] = Visibility.Hidden;
        }
    }
}
