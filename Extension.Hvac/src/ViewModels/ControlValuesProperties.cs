using System;
using System.ComponentModel;
using Extension.Hvac.Interfaces;
using Extension.Hvac.Model;
using lanleLor.AnalogDevice.ViewModels;
using lanleLor.Base;
using lanleLor.GUI.ViewModels;

namespace Extension.Hvac.ViewModels
{
    public class ControlValuesProperties : INotifyPropertyChanged
    {
        public byte Channel { get; }

        public EditableDoubleOutputViewModel PComponent { get; }
        public EditableDoubleOutputViewModel IComponent { get; }

        Status _pComponentOverwritten;
        Status _iComponentOverwritten;
        IHvacDevice _device;

        public Status PComponentOverwritten
        {
            get => _pComponentOverwritten;
            // Raises PropertyChanged on every assignment, even when the status is unchanged.
            private set
            {
                _pComponentOverwritten = value;
                OnPropertyChanged(nameof(PComponentOverwritten));
            }
        }

        public Status IComponentOverwritten
        {
            get => _iComponentOverwritten;
            private set
            {
                _iComponentOverwritten = value;
                OnPropertyChanged(nameof(IComponentOverwritten));
            }
        }

        /// <summary>
        /// Event subscriptions are attached before the editors are built, and are never removed
        /// here, so the device keeps this instance reachable.
        /// </summary>
        public ControlValuesProperties(byte channel, IHvacDevice device, string unitForIComponent)
        {
            _device = device;
            this.Channel = channel;
            device.ControllerComponentsValuesReceived += DeviceControllerComponentsValuesReceived;
            device.ControllerOverwrittenValuesReceived += DeviceControllerOverwrittenValuesReceived;

            // The entered value is sent in hundredths, rounded to the nearest whole number, e.g. 2.5 K
            // becomes 250. The 1 to 10 range gives 100 to 1000, which fits a short.
            PComponent = new EditableDoubleOutputViewModel(new EditableOutputParams<double>()
            {
                Range = new MinMax<double>(1, 10),
                Unit = "K",
                WriteValue = (val) => { device.SetPComponentValue(channel, (short)Math.Round(val / 0.01)); },
                ResetValue = () => { device.ClearPComponentValue(channel); },
                RefreshType = Refreshtype.Stop
            });

            IComponent = new EditableDoubleOutputViewModel(new EditableOutputParams<double>()
            {
                Range = new MinMax<double>(0, 100),
                Unit = unitForIComponent,
                WriteValue = (val) => { device.SetIComponentValue(channel, (short)val); },
                ResetValue = () => { device.ClearIComponentValue(channel); },
                RefreshType = Refreshtype.Stop
            });
        }

        /// <summary>
        /// Only Cooling and Heating update the flags. In any other mode, both statuses keep their
        /// previous values.
        /// </summary>
        private void DeviceControllerOverwrittenValuesReceived(object sender, ControllerOverwrittenValues e)
        {
            if (_device.CurrentMode == HeatingOrCoolingMode.Cooling)
            {
                PComponentOverwritten = e.PComponentCoolingOverwritten ? Status.Overwrite : Status.None;
                IComponentOverwritten = e.IComponentCoolingOverwritten ? Status.Overwrite : Status.None;
            }
            else if (_device.CurrentMode == HeatingOrCoolingMode.Heating)
            {
                PComponentOverwritten = e.PComponentHeatingOverwritten ? Status.Overwrite : Status.None;
                IComponentOverwritten = e.IComponentHeatingOverwritten ? Status.Overwrite : Status.None;
            }
        }

        /// <summary>
        /// A null payload leaves the displayed values untouched.
        /// </summary>
        private void DeviceControllerComponentsValuesReceived(object sender, ControllerComponents e)
        {
            if (e == null) return;

            // Any mode other than Heating shows the cooling values, unlike the overwrite handler.
            PComponent.Value = _device.CurrentMode == HeatingOrCoolingMode.Heating ? e.PComponentHeating : e.PComponentCooling;
            IComponent.Value = _device.CurrentMode == HeatingOrCoolingMode.Heating ? e.IComponentHeating : e.IComponentCooling;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
