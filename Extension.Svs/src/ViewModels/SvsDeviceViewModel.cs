/*
 * Tab view model that turns the device's read events into display strings with units, and turns
 * the status flags into three Status values. The device constructor subscribes to all eight device
 * events, and Dispose removes the same handlers. OnEnter asks the device to schedule a new round
 * of reads. Their replies come back through those handlers into the property setters, which raise
 * change notifications. Each string setter stores the bare number and each getter appends the
 * unit.
 */
using System;
using System.Globalization;
using lanleLor.Base;
using lanleLor.Base.ViewModels;
using lanleLor.Svs.Device;

namespace lanleLor.Svs.ViewModels
{
    public class SvsDeviceViewModel : TabItemViewModelBase
    {
        private Status _supplyVoltage;
        private Status _overload;
        private Status _totalCurrentNominalCurrent;
        private string _busVoltage;
        private string _busCurrent;
        private readonly SvsDeviceDescription _description;
        public ISvsDevice Device
        {
            get;
        }

        /// <summary>
        /// The five fields below start as the text of zero. _busVoltage and _busCurrent start as
        /// null, so before the first read their getters return only the unit suffix, such as " A".
        /// </summary>
        private string _auxiliaryCurrentL2 = 0.0.ToString(CultureInfo.CurrentCulture);
        private string _totalCurrent = 0.0.ToString(CultureInfo.CurrentCulture);
        private string _operatingHours = 0.ToString(CultureInfo.CurrentCulture);
        private string _operatingHoursSinceLastStartUp = 0.ToString(CultureInfo.CurrentCulture);
        private string _numberOfStartUps = 0.ToString(CultureInfo.CurrentCulture);

        public SvsDeviceViewModel(ISvsDevice device)
        {
            Device = device;
            Device.BusVoltageRead += DeviceBusVoltageRead;
            Device.BusCurrentRead += DeviceBusCurrentRead;
            Device.AuxiliaryCurrentRead += DeviceAuxiliaryCurrentRead;
            Device.TotalCurrentRead += DeviceTotalCurrentRead;
            Device.NumberOfStartupsRead += DeviceNumberOfStartupsRead;
            Device.OperatingSecondsSinceLastStartupRead += DeviceOperatingSecondsSinceLastStartupRead;
            Device.OperatingSecondsRead += DeviceOperatingSecondsRead;
            Device.DeviceStatusRead += DeviceDeviceStatusRead;
        }

        /// <summary>
        /// The device page of the counters view (SvsViewModel), which takes its values from the
        /// read monitor rather than from a device.
        /// </summary>
        public SvsDeviceViewModel(SvsDeviceDescription description)
        {
            // With this constructor, Device stays null and no handlers are attached; values only
            // arrive through AddBusCurrentValue and AddAuxiliaryValue.
            _description = description;
        }

        /// <summary>
        /// Formats with two decimals in the current culture: 1.234f becomes "1.23", or "1,23" where
        /// the comma is the decimal separator.
        /// </summary>
        public void AddBusCurrentValue(float value)
        {
            BusCurrent = value.ToString("F2");
        }

        public void AddAuxiliaryValue(float value)
        {
            AuxiliaryCurrentL2 = value.ToString("F2");
        }

        private void DeviceDeviceStatusRead(object sender, DeviceStatus e)
        {
            // Supply voltage maps to Active or Error rather than Ok. Overload and total current
            // map to Ok or Error, with total current inverted because its flag reports an OK
            // state.
            SupplyVoltage = e.SupplyVoltageError ? Status.Error : Status.Active;
            Overload = e.Overload ? Status.Error : Status.Ok;
            TotalCurrentNominalCurrent = e.TotalCurrentNominalCurrentIsOk ? Status.Ok : Status.Error;
        }

        private void DeviceOperatingSecondsRead(object sender, int e)
        {
            OperatingHours = GetHours(e);
        }

        private void DeviceOperatingSecondsSinceLastStartupRead(object sender, int e)
        {
            OperatingHoursSinceLastStartUp = GetHours(e);
        }

        private void DeviceNumberOfStartupsRead(object sender, int e)
        {
            // Start counts are formatted in the invariant culture, unlike the float values, which
            // use the current culture.
            NumberOfStartUps = e.ToString(CultureInfo.InvariantCulture);
        }

        private void DeviceBusCurrentRead(object sender, float e)
        {
            BusCurrent = e.ToString("F2");
        }

        private void DeviceBusVoltageRead(object sender, float e)
        {
            BusVoltage = e.ToString("F2");
        }

        private void DeviceAuxiliaryCurrentRead(object sender, float e)
        {
            AuxiliaryCurrentL2 = e.ToString("F2");
        }

        private void DeviceTotalCurrentRead(object sender, float e)
        {
            TotalCurrent = e.ToString("F2");
        }

        public string NumberOfStartUps
        {
            get => _numberOfStartUps;
            set
            {
                // Skipping equal values avoids raising PropertyChanged when a repeated read
                // returns the same text.
                if (_numberOfStartUps == value)
                {
                    return;
                }

                _numberOfStartUps = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The getter appends " h", but the setter compares and stores the bare value. The setter
        /// must therefore be given the number alone; passing a getter result back would add the
        /// unit twice.
        /// </summary>
        public string OperatingHoursSinceLastStartUp
        {
            get => _operatingHoursSinceLastStartUp + " h";
            set
            {
                if (_operatingHoursSinceLastStartUp == value)
                {
                    return;
                }

                _operatingHoursSinceLastStartUp = value;
                OnPropertyChanged();
            }
        }

        public string OperatingHours
        {
            get => _operatingHours + " h";
            set
            {
                if (_operatingHours == value)
                {
                    return;
                }

                _operatingHours = value;
                OnPropertyChanged();
            }
        }

        public string TotalCurrent
        {
            get => _totalCurrent + " A";
            set
            {
                if (_totalCurrent == value)
                {
                    return;
                }

                _totalCurrent = value;
                OnPropertyChanged();
            }
        }

        public string AuxiliaryCurrentL2
        {
            get => _auxiliaryCurrentL2 + " A";
            set
            {
                if (_auxiliaryCurrentL2 == value)
                {
                    return;
                }

                _auxiliaryCurrentL2 = value;
                OnPropertyChanged();
            }
        }

        public string BusCurrent
        {
            get => _busCurrent + " A";
            set
            {
                if (_busCurrent == value)
                {
                    return;
                }

                _busCurrent = value;
                OnPropertyChanged();
            }
        }

        public string BusVoltage
        {
            get => _busVoltage + " V DC";
            set
            {
                if (_busVoltage == value)
                {
                    return;
                }

                _busVoltage = value;
                OnPropertyChanged();
            }
        }

        public Status TotalCurrentNominalCurrent
        {
            get => _totalCurrentNominalCurrent;
            set
            {
                if (_totalCurrentNominalCurrent == value)
                {
                    return;
                }

                _totalCurrentNominalCurrent = value;
                OnPropertyChanged();
            }
        }

        public Status Overload
        {
            get => _overload;
            set
            {
                if (_overload == value)
                {
                    return;
                }

                _overload = value;
                OnPropertyChanged();
            }
        }

        public Status SupplyVoltage
        {
            get => _supplyVoltage;
            set
            {
                if (_supplyVoltage == value)
                {
                    return;
                }

                _supplyVoltage = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Converts seconds to whole hours, rounding down: 7199 seconds is 1.9997 hours and gives
        /// "1", while 7200 gives "2".
        /// </summary>
        public string GetHours(int totalSeconds)
        {
            return Math.Floor(TimeSpan.FromSeconds(totalSeconds).TotalHours).ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Each time the tab is entered, the device clears its controller and schedules all general
        /// reads again.
        /// </summary>
        public override void OnEnter()
        {
            base.OnEnter();
            Device.ScheduleGeneralDataRefresh();
        }

        /// <summary>
        /// Removes exactly the handlers the device constructor added. The device is shared within
        /// its lifetime scope, so after this it no longer holds or updates this view model.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            Device.BusVoltageRead -= DeviceBusVoltageRead;
            Device.BusCurrentRead -= DeviceBusCurrentRead;
            Device.AuxiliaryCurrentRead -= DeviceAuxiliaryCurrentRead;
            Device.TotalCurrentRead -= DeviceTotalCurrentRead;
            Device.NumberOfStartupsRead -= DeviceNumberOfStartupsRead;
            Device.OperatingSecondsSinceLastStartupRead -= DeviceOperatingSecondsSinceLastStartupRead;
            Device.OperatingSecondsRead -= DeviceOperatingSecondsRead;
            Device.DeviceStatusRead -= DeviceDeviceStatusRead;
        }
    }
}
