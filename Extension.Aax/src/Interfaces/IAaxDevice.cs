/*
 * Contract through which value setters and other callers drive an AAX device. It exposes
 * configuration and parsed data as properties, update events, value scaling, set and reset
 * commands, and scheduling of scene reads and cyclic polling. Events declared with new hide the
 * same-named members of the inherited interfaces, with AAX-specific argument types.
 */
using System;
using System.Collections.Generic;
using lanleLor.Aax.Model;
using lanleLor.AnalogDevice;
using lanleLor.AnalogDevice.Communication.Parsers;
using lanleLor.AnalogDevice.EventArgs;
using lanleLor.AnalogDevice.Model;
using lanleLor.Base.Device;

namespace lanleLor.Aax.Interfaces
{
    public interface IAaxDevice : IDevice, IDeviceWithAnalogInputs
    {
        /// <summary>
        /// Subscribing through IAaxDevice gives the AaxChannelData version; through a base
        /// interface the hidden event is a separate member.
        /// </summary>
        new event EventHandler<EventArgs<AaxChannelData>> ChannelDataUpdatedEvent;

        new event EventHandler<EventArgs<RdStateData>> StateDataUpdatedEvent;

        new event EventHandler<EventArgs<RdSceneData>> SceneDataUpdatedEvent;

        new event EventHandler<EventArgs<RdDevDataBase>> DevDataUpdateEvent;

        DeviceType DeviceType { get; }

        bool HasAdditionalPowerSupply { get; }

        AaxDeviceDescriptor DeviceDescriptor { get; }

        AaxReadConfigOverview ReadConfigOverview { get; }

        AaxChannelInformation ChannelInformation { get; }

        IEnumerable<AaxReadSceneConfig> SceneConfigs { get; }

        IEnumerable<ChannelConfiguration> ChannelsConfigurations { get; }

        IAaxConversionService ConversionService { get; }

        AnalogError PowerSupplyStatus { get; }

        /// <summary>
        /// AaxDevice throws ArgumentException for channel indexes outside 0 to 3.
        /// </summary>
        SignalType GetOutputType(int channelIndex);

        Tuple<double, double> GetOutputPhysicalValuesRangeForRendering(int channelIndex);

        /// <summary>
        /// This is the scaling range, while the rendering variant is the display range; AaxDevice
        /// returns 0 to 10 here for every active signal type.
        /// </summary>
        Tuple<double, double> GetOutputPhysicalValuesRange(int channelIndex);

        ushort ScalePhysicalValue(object value, byte channelIndex);

        double CalculateOutputValue(ushort value, byte channelIndex);

        string RenderOutputValue(ushort value, byte channelIndex);

        double ScalePhysicalValue(byte percentage, byte channelIndex);

        IEnumerable<byte> GetAssignmentsWithConfiguredScenes(byte channelIndex);

        bool CheckIsSceneIsDefined(byte outputIndex, byte sceneNumber);
        
        /// <summary>
        /// Reply handlers that parse raw bytes and raise the matching update event.
        /// </summary>
        void OnSceneDataRead(IEnumerable<byte> value);
        
        void OnDeviceData(IEnumerable<byte> value);
        
        void OnStateData(IEnumerable<byte> value);
        
        void OnChannelData(IEnumerable<byte> value);

        void SetPhysicalValue(object value, byte channelIndex);

        void ResetPhysicalValue(byte channelIndex);

        void SetInputValue(object value, byte channelIndex);

        void ResetInputValue(byte channelIndex);

        void RecallScene(byte channelIndex, byte assignmentIndex);

        void SetSceneValue(byte channelIndex, byte assignmentIndex);
        
        void ScheduleSceneRead(byte channelIndex, byte assignmentIndex);

        /// <summary>
        /// In AaxDevice both scheduling methods replace the current polling set rather than adding
        /// to it.
        /// </summary>
        void ScheduleCyclicRefreshOfGeneralData();

        void ScheduleCyclicRefreshOfOutputChannelData(byte outputIndex);
    }
}
