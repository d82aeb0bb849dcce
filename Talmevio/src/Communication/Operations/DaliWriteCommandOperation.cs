/*
 * Handles writes whose value is a ten-byte command. A ConfigurationCommand property is not sent to
 * the device: its bytes set the shared channel, communication mode and device that every later
 * DALI operation uses. Any other property is sent through Write, with a pause for some commands.
 * Execute returns null in both cases.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using lanleLor.Base;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Communication;
using Microsoft.Practices.Prism.Events;

namespace lanleLor.Talmevio.Communication.Operations
{
    public class DaliWriteCommandOperation : DaliOperationBase
    {
        public DaliWriteCommandOperation(IOperationRequest operationRequest, DeviceInfo deviceInfo, IEventAggregator eventAggregator) :
            base(operationRequest, deviceInfo, eventAggregator)
        {
        }

        public override IEnumerable<IOperationResult> Execute(IDeviceAccess deviceAccess, int channel, double timerRate)
        {
            // Anything other than a ten-byte array throws before the property lookup.
            var command = Value as byte[];
            if (command == null || command.Length != 10)
            {
                throw new ArgumentException();
            }
            // This lookup also runs for the configuration command, so that property must exist in
            // DeviceInfo.Properties too.
            var deviceInfo = DeviceInfo.Properties.First(
                p =>
                    p.Name == DeviceInfoProperty.Name && p.Index == DeviceInfoProperty.Index &&
                    p.ObjectId == DeviceInfoProperty.ObjectId && p.Data == DeviceInfoProperty.Data);

            if (DeviceInfoProperty.Name == "ConfigurationCommand")
            {
                OnCommunicationCommand(command);
                return null;
            }

            // These three commands get a two-second pause after sending, before polling starts;
            // all others start polling at once.
            var delay = deviceInfo.Name == "SwitchAddress" || deviceInfo.Name == "AddGroup" || deviceInfo.Name == "RemoveGroup" ? 2.0 : 0;
            // The result of Write is discarded.
            Write(deviceAccess, delay, deviceInfo, command);
            return null;
        }

        /// <summary>
        /// Byte 1 is the channel, byte 2 the mode and byte 3 the device. For example, bytes 1 to 3
        /// of 02 01 05 set channel 2, four-step mode and device 5.
        /// </summary>
        private static void OnCommunicationCommand(byte[] command)
        {
            DaliChannel = GetChannelFromConfiguration(command);
            Device = GetDeviceFromConfiguration(command);
            CommunicationMode = GetCommunicationModeFromConfiguration(command);
        }

        private static byte GetDeviceFromConfiguration(byte[] command)
        {
            return command[3];
        }

        private static bool GetIsInitializedFromConfiguration(byte[] command)
        {
            return command[0] != 0;
        }

        private static byte GetChannelFromConfiguration(byte[] command)
        {
            return command[1];
        }

        private static CommunicationModes GetCommunicationModeFromConfiguration(byte[] command)
        {
            // Zero selects two-step mode; any other value selects four-step mode.
            return command[2] == 0 ? CommunicationModes.TwoSteps : CommunicationModes.FourSteps;
        }
    }
}
