/*
 * Contract for an energy-metering device built on the base IDevice. Callers start, stop, configure
 * and reset meters or switch outputs. Because every command returns void, readings and statuses
 * reach subscribers through the events below.
 */
using lanleLor.Base.Device;
using IDevice = lanleLor.Base.Device.IDevice;
using lanleLor.Quasator.Model;
using System;
using System.Collections.Generic;


namespace lanleLor.Quasator.Devices
{
    public interface IEnergyDevice : IDevice
    {
        event EventHandler<MeterValue> MeterValueReceived;
        event EventHandler<MeterStatusAndIntermediateValue> MeterStatusRecevied;
        event EventHandler<ValueReadEventArgs> ValueRecevied;
        event EventHandler<SwitchStatus> SwitchStatusReceived;
        event EventHandler<double> ActivePowerTotalRead;
        event EventHandler<StartOrStopParameters> StartOrStopParametersReceived;
        event EventHandler<OutputStatus> OutputStatusRecevied;
        event EventHandler<byte[]> FrequencyErrorStatuReceived;
        event EventHandler<byte[]> MicrocontrollerStatusRecevied;

        MeterConfiguration[] MeterConfigurations { get; }
        bool HasSwitches { get; }

        void EnableReset(bool enable);
        void ResetMeters();
        void StartMeter(Meter meter);
        void StopMeter(Meter meter);
        /// <summary>
        /// Unlike the other commands, this one also takes its own callback, which is handed a byte
        /// sequence.
        /// </summary>
        void SwitchOutput(byte switchIndex, bool desiredState, Action<IEnumerable<byte>> actionCallbackOnSwitchState);
        void WriteTime(Meter meter, DateTime time, byte selectedDay, StartOrStop startOrStop);
        void WriteDuration(Meter meter, TimeSpan duration);
        void WriteLimit(Meter meter, double limit);

        /// <summary>
        /// These refresh methods take no arguments and return nothing, so any refreshed data can
        /// only surface through the events.
        /// </summary>
        void ScheduleOverviewDataRefresh();
        void ScheduleValuesDataRefresh();
        void ScheduleStatusRefresh();
    }
}
