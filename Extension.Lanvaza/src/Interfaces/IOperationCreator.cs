/*
 * Creates the operations handed to a communication controller. Write operations set height, slat,
 * channel commands, alarms and scenes; read operations deliver a parsed result to a callback.
 */
using System;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Lanvaza.Communication;
using lanleLor.Lanvaza.Model;

namespace lanleLor.Lanvaza.Interfaces
{
    internal interface IOperationCreator
    {
        IOperation CreateSetHeightOperation(byte channel, int height);

        IOperation CreateSetSlatOperation(byte channel, int slat);

        /// <summary>
        /// This byte overload and the double overload below differ only in the type of the data
        /// they carry alongside the operation code and object index.
        /// </summary>
        IOperation CreateChannelSpecificOperation(byte channel, byte data, LanvazaOperation lanvazaOperation,
            ObjectIndex objectIndex);

        IOperation CreateChannelSpecificOperation(byte channel, double data, LanvazaOperation lanvazaOperation,
            ObjectIndex objectIndex);
        
        /// <summary>
        /// The overview schedules this read and the two below it for each channel, and relies on
        /// each result's Channel to pick the cell to update.
        /// </summary>
        IOperation CreateReadDeviceStatusOperation(byte channel, Action<ChannelStatus> channelStatusReceivedAction);
        IOperation CreateReadDeviceAutomaticStatusOperation(byte channel, Action<AutomaticStatus> channelStatusReceivedAction);
        IOperation CreateReadTimesOperation(byte channel, Action<TimesResult> timesResultAction);
        IOperation CreateReadScenesConfigurationOperation(byte channel, Action<ScenesConfiguration> resultHandler);
        /// <summary>
        /// statusToAchieve is the alarm state the operation should set for the given alarm code.
        /// </summary>
        IOperation CreateAlarmOperation(AlarmCode alarmCode, bool statusToAchieve);
        IOperation CreateRecallOrSetSceneOperation(byte channel, byte sceneNumber, bool isSetSceneOperation);
    }
}
