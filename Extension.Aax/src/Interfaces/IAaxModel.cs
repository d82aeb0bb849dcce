/*
 * Contract for the AA/X device model. It receives raw reply bytes from the properties filter
 * through the On... methods and publishes the parsed results as events and properties. It also
 * scales values between physical and raw form for the value setter. The filter calls
 * GetAssignmentsWithConfiguredScenes to decide which scene reads to schedule.
 */
namespace lanleLor.Aax.Interfaces
{
    using System;
    using System.ComponentModel;
    using System.Collections.Generic;
    using AnalogDevice.Communication.Parsers;
    using Aax.Model;
    using AnalogDevice;
    using AnalogDevice.EventArgs;
    using AnalogDevice.Model;
    using global::lanleLor.Base;
    using ObjectDataType = global::Knx.Bus.Common.ObjectDataType;

    /// <summary>
    /// The core model of AA/X device. It's responsible for updating properties and insuring compliance with communication protocol.
    /// </summary>
    public interface IAaxModel : IAnalogDeviceModel, INotifyPropertyChanged
    {
        event EventHandler<global::lanleLor.AnalogDevice.EventArgs.EventArgs<AaxChannelData>> ChannelDataUpdatedEvent;

        event EventHandler<global::lanleLor.AnalogDevice.EventArgs.EventArgs<RdStateData>> StateDataUpdatedEvent;

        event EventHandler<global::lanleLor.AnalogDevice.EventArgs.EventArgs<RdSceneData>> SceneDataUpdatedEvent;

        event EventHandler<global::lanleLor.AnalogDevice.EventArgs.EventArgs<RdDevDataBase>> DevDataUpdateEvent;

        DeviceInfo DeviceInfo { get; }
        DeviceType DeviceType { get; }
        bool HasAdditionalPowerSupply { get; }
        IEnumerable<AaxReadSceneConfig> SceneConfigs { get; }
        AnalogError PowerSupplyStatus { get; }
        SignalType GetOutputType(int channelIndex);
        Tuple<double, double> GetOutputPhysicalValuesRangeForRendering(int channelIndex);
        Tuple<double, double> GetOutputPhysicalValuesRange(int channelIndex);
        /// <summary>
        /// Returns the raw ushort that AaxValueSetter.SetPhysicalValue writes as the first two
        /// payload bytes.
        /// </summary>
        ushort ScalePhysicalValue(object value, byte channelIndex);
        double CalculateOutputValue(ushort value, byte channelIndex);
        string RenderOutputValue(ushort value, byte channelIndex);
        /// <summary>
        /// This overload takes a byte percentage and returns a double; when the argument is typed
        /// as object, overload resolution picks the ushort version instead.
        /// </summary>
        double ScalePhysicalValue(byte percentage, byte channelIndex);
        IEnumerable<byte> GetAssignmentsWithConfiguredScenes(byte channelIndex);
        bool CheckIsSceneIsDefined(byte outputIndex, byte sceneNumber);
        void OnSceneDataRead(IEnumerable<byte> value);
        void OnDeviceData(IEnumerable<byte> value);
        void OnStateData(IEnumerable<byte> value);
        void OnChannelData(IEnumerable<byte> value);
    }
}
