/*
 * Contract for a fan-coil device that combines the analog device and analog input contracts with
 * property change notification. It raises typed events whose payloads are the parsed valve, fan,
 * binary input and output data and the channel priorities. It exposes read-only configuration
 * collections for each kind of channel, and it offers void command methods that switch outputs,
 * set valves, drive fans and schedule data refreshes by channel index.
 */
using System;
using System.ComponentModel;
using lanleLor.AnalogDevice.Communication.Parsers;
using lanleLor.AnalogDevice.EventArgs;
using lanleLor.Base.Device;
using lanleLor.Fca.Data;
using lanleLor.Fca.Model;
using lanleLor.Fca.Model.ConfigOverviews;
using lanleLor.Fca.Model.Configuration;
using System.Collections.Generic;
using AnalogDeviceInterfaces = lanleLor.AnalogDevice.Model;

namespace lanleLor.Fca.Devices
{
    public interface IFcaDevice : AnalogDeviceInterfaces.IAnalogDevice, AnalogDeviceInterfaces.IDeviceWithAnalogInputs, INotifyPropertyChanged
    {
        /// <summary>
        /// Each event carries its payload in EventArgs&lt;T&gt; from the analog device library,
        /// with one event per channel data type.
        /// </summary>
        event EventHandler<lanleLor.AnalogDevice.EventArgs.EventArgs<FcaValveData>> ValveChannelDataUpdatedEvent;

        event EventHandler<lanleLor.AnalogDevice.EventArgs.EventArgs<FcaFanData>> FanDataEvent;
        event EventHandler<lanleLor.AnalogDevice.EventArgs.EventArgs<FcaBinaryInputData>> BinaryInputChannelDataUpdatedEvent;
        event EventHandler<lanleLor.AnalogDevice.EventArgs.EventArgs<FcaOutputData>> OutputChannelDataUpdatedEvent;
        event EventHandler<lanleLor.AnalogDevice.EventArgs.EventArgs<ChannelPriorities>> ChannelPrioritiesUpdatedEvent;

        lanleLor.Fca.Model.ConfigOverviews.FcaValvesReadCfgOverview FcaValvesReadCfgOverview { get; }
        lanleLor.Fca.Model.ConfigOverviews.FcaBinaryInputsReadCfgOverview FcaBinaryInputsReadCfgOverview { get; }

        IEnumerable<FcaValveDeviceChannelConfiguration> ValveChannelConfigurations { get; }
        IEnumerable<OutputChannelConfiguration> OutputChannelConfigurations { get; }
        IEnumerable<FanChannelConfiguration> FanChannelConfigurations { get; }
        IEnumerable<AnalogInputChannelConfiguration> AnalogInputChannelConfigurations { get; }
        IEnumerable<FcaBinaryInputChannelConfiguration> BinaryInputChannelConfigurations { get; }

        ushort DeviceType { get; }
        /// <summary>
        /// ApplicationVersion is the only settable member; every other property is read-only.
        /// </summary>
        System.Version ApplicationVersion { get; set; }
        FcaDeviceDescriptor DeviceDescriptor { get; }

        /// <summary>
        /// Output commands address a channel by a byte index.
        /// </summary>
        void LockOutput(byte outputIndex);
        void ReleaseOutput(byte outputIndex);
        void ToggleContact(byte outputIndex);
        void OpenContact(byte outputIndex);
        void CloseContact(byte outputIndex);

        /// <summary>
        /// SetValveValue writes a single byte value to the valve channel; ResetValveValue takes
        /// only the channel index.
        /// </summary>
        void SetValveValue(byte channelIndex, byte value);
        void ResetValveValue(byte channelIndex);

        /// <summary>
        /// The refresh methods return void, so callers get no data back from the call itself.
        /// </summary>
        void ScheduleValveDataRefresh(byte valveIndex);
        void ScheduleOutputDataRefresh(byte outputIndex);
        void ScheduleBinaryInputDataRefresh(byte inputIndex);
        void ScheduleFanDataRefresh(byte outputIndex);
        /// <summary>
        /// SwitchOnSpeed and ReleaseFan have the same signatures as in IFanController, but
        /// IFcaDevice does not inherit that interface.
        /// </summary>
        void SwitchOnSpeed(byte fanNumber, byte speed);
        void ReleaseFan(byte fanNumber);

    }
}
