/*
 * Writes a ten-byte command taken from the request value. A ConfigurationCommand property never
 * reaches the device: it stores the channel, device and communication mode in the base class's
 * static state, which every later operation uses. Other properties go through the base Write,
 * pausing two seconds after the write for address and group changes, and the result is not passed
 * back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using lanleLor.Base;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Communication;

namespace lanleLor.Talmevio.Communication.Operations
{
    public class DaliWriteCommandOperation : DaliOperationBase
    {
        public DaliWriteCommandOperation(IOperationRequest operationRequest, DeviceInfo deviceInfo, Microsoft.Practices.Prism.Events.IEventAggregator eventAggregator)
            : base(operationRequest, deviceInfo, eventAggregator)
        {
        }

        public override IEnumerable<IOperationResult> Execute(IDeviceAccess deviceAccess, int channel, double timerRate)
        {
            var commandBytes = Value as byte[];
            // Any value that is not exactly ten bytes is rejected before the property lookup.
            if (commandBytes == null || commandBytes.Length != 10)
            {
                throw new ArgumentException();
            }

            // The lookup also runs for configuration commands, so First throws if no property
            // matches.
            var property = DeviceInfo.Properties.First(p => p.Name == DeviceInfoProperty.Name && p.Index == DeviceInfoProperty.Index && p.ObjectId == DeviceInfoProperty.ObjectId && p.Data == DeviceInfoProperty.Data);
            if (DeviceInfoProperty.Name == @"ConfigurationCommand")
            {
                OnCommunicationCommand(commandBytes);
                return null;
            }

            var needToDelay = property.Name == @"SwitchAddress" ||
                              property.Name == @"AddGroup" ||
                              property.Name == @"RemoveGroup";

            // Write returns Nothing without writing when the bus is not initialized.
            Write(deviceAccess, needToDelay ? 2 : 0, property, commandBytes);
            return null;
        }

        /// <summary>
        /// Example: bytes 1, 3, 1, 7 and so on set channel 3, four-step mode and device 7.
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
            // ReSharper disable once ConvertIfStatementToReturnStatement
            if (command[0] == 0)
            {
                return false;
            }

            return true;
        }

        private static byte GetChannelFromConfiguration(byte[] command)
        {
            return command[1];
        }

        private static CommunicationModes GetCommunicationModeFromConfiguration(byte[] command)
        {
            // Any nonzero byte selects four-step mode; zero selects two-step mode.
            return command[2] != 0 ? CommunicationModes.FourSteps : CommunicationModes.TwoSteps;
        }
    }
}
