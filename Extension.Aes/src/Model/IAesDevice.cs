/*
 * Contract of the AE/S device as its view models and module see it: the analog-device members,
 * the input channel configurations read from the device, the general-data refresh and the event
 * that hands each general-data reply on.
 */
using System;
using System.Collections.Generic;
using lanleLor.AnalogDevice.Communication.Parsers;
using lanleLor.AnalogDevice.Model;

namespace lanleLor.Aes.Model
{
    public interface IAesDevice : IAnalogDevice
    {
        event EventHandler<RdDevData> DeviceDataRead;

        List<StandardAnalogInputChannelConfiguration> AnalogInputChannelConfigurations { get; }

        void ScheduleGeneralDataRefresh();
    }
}
