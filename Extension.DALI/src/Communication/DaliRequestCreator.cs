/*
 * Builds the frames a DALI gateway of the new generation takes on its command property: a request
 * starts with 0x07 (channel, request code, item), an executed command with 0x08 (command code and its
 * parameters), two commands in one frame with 0x09. An item byte carries a group index with bit 7 set.
 */
using System.Collections.Generic;
using Extension.DALI.Model;

namespace Extension.DALI.Communication
{
    public class DaliRequestCreator
    {
        public const byte RequestCommand = 0x07;
        public const byte ExecuteCommand = 0x08;
        public const byte ExecuteDoubleCommand = 0x09;

        public static byte ToItemByte(byte index, GroupOrDevice groupOrDevice)
        {
            return groupOrDevice == GroupOrDevice.Group ? (byte)(index | 0x80) : index;
        }

        public byte[] CreateRequest(byte channel, Command command, byte item = 0)
        {
            return new[] { RequestCommand, channel, (byte)command, item };
        }

        public byte[] CreateExecute(Command command, params byte[] parameters)
        {
            var frame = new List<byte> { ExecuteCommand, (byte)command };
            frame.AddRange(parameters);
            return frame.ToArray();
        }

        public byte[] CreateExecuteDouble(Command commandA, byte[] parametersA, Command commandB, byte[] parametersB)
        {
            var frame = new List<byte> { ExecuteDoubleCommand, (byte)commandA };
            frame.AddRange(parametersA);
            frame.Add((byte)commandB);
            frame.AddRange(parametersB);
            return frame.ToArray();
        }

        public byte[] CreateToggleAdditionalFunctionRequest(byte channel, byte itemIndex, bool onOrOff, GroupOrDevice groupOrDevice)
        {
            return CreateExecute(Command.FunctionControl, channel, ToItemByte(itemIndex, groupOrDevice), (byte)(onOrOff ? 1 : 0));
        }

        public byte[] CreateToggleStaircaseFunctionRequest(byte channel, byte groupIndex, bool onOrOff)
        {
            return CreateExecute(Command.StairControl, channel, ToItemByte(groupIndex, GroupOrDevice.Group), (byte)(onOrOff ? 1 : 0));
        }

        public byte[] CreateToggleBurnIn(byte channel, byte index, bool onOrOff, GroupOrDevice groupOrDevice)
        {
            return CreateExecute(Command.ActivateBurnIn, channel, ToItemByte(index, groupOrDevice), (byte)(onOrOff ? 1 : 0));
        }

        public byte[] CreateSetOperatingHoursRequest(byte channel, byte index, GroupOrDevice groupOrDevice, ushort numberOfHours)
        {
            return CreateExecute(Command.SetOperatingHours, channel, ToItemByte(index, groupOrDevice), (byte)(numberOfHours >> 8), (byte)numberOfHours);
        }

        public byte[] CreateResetAllBallastsRequest(byte channel)
        {
            return CreateExecute(Command.ResetAllBallasts, channel);
        }

        public byte[] CreateFaultAcknowledgeRequest(byte channel)
        {
            return CreateExecute(Command.FaultAcknowledge, channel);
        }

        public byte[] CreateSetBallastSelectionMode(byte channel, bool activate)
        {
            return CreateExecute(Command.DaliBallastSelectionMode, channel, (byte)(activate ? 1 : 0));
        }

        public byte[] CreateToggleConfigurationModeRequest(byte channel, bool activate)
        {
            return CreateExecute(Command.ToggleConfigMode, channel, (byte)(activate ? 1 : 0));
        }

        public byte[] CreateSavePersistentVariablesRequest(byte channel)
        {
            return CreateExecute(Command.SavePersistentVariables, channel);
        }

        public byte[] CreateBroadcastConverterIdentificationRequest(byte channel, byte address, ResetMode resetMode)
        {
            return CreateExecute(Command.BroadcastConverterIdentification, channel, address, (byte)resetMode);
        }

        public byte[] CreateSwitchBallastsRequest(byte channel, byte[] mask)
        {
            var parameters = new List<byte> { channel };
            parameters.AddRange(mask);
            return CreateExecute(Command.SwitchBallasts, parameters.ToArray());
        }

        public byte[] CreateMonitorBallastRequest(byte channel, byte device, bool monitor)
        {
            return CreateExecute(Command.MonitorBallast, channel, device, (byte)(monitor ? 1 : 0));
        }

        public byte[] CreateSearchSlavesRequest(byte channel, bool setOrClearMonitoringFlag)
        {
            return CreateExecute(Command.SearchSlaves, channel, 0, (byte)(setOrClearMonitoringFlag ? 1 : 0));
        }

        public byte[] CreateStartNewAddressingRequest(byte channel)
        {
            return CreateExecute(Command.StartNewAddressing, channel);
        }

        public byte[] CreateTriggerEmergencyTestRequest(byte channel, byte device, EmergencyTestType emergencyTestType)
        {
            return CreateExecute(Command.TriggerEmergencyTest, channel, device, (byte)emergencyTestType);
        }

        public byte[] CreateSetEmergencyLevelRequest(byte channel, byte device, byte level)
        {
            return CreateExecute(Command.SetEmergencyLevel, channel, device, level);
        }

        public byte[] CreateSetDimmingModeRequest(byte brightnessSelected, byte brightnessUnselected, byte dimmingModeCode, byte emergencyConverters)
        {
            return new[] { (byte)Command.SetDimmingMode, brightnessSelected, brightnessUnselected, dimmingModeCode, emergencyConverters };
        }

        public byte[] CreateReadDeviceInfoStatusRequest()
        {
            return CreateRequest(0, Command.RequestDeviceInfoStatus);
        }

        public byte[] CreateReadColorEnabledRequest(byte channel)
        {
            return CreateRequest(channel, Command.ReadColorEnabled);
        }

        public byte[] CreateReadColorCapableRequest(byte channel)
        {
            return CreateRequest(channel, Command.GetColorControlCapable);
        }

        public byte[] CreateReadColorConfigRequest(byte channel, byte itemIndex, GroupOrDevice groupOrDevice)
        {
            return CreateRequest(channel, Command.SetColorConfig, ToItemByte(itemIndex, groupOrDevice));
        }

        public byte[] CreateReadColorStatusRequest(byte channel, byte itemIndex, GroupOrDevice groupOrDevice)
        {
            return CreateRequest(channel, Command.SetColorStatus, ToItemByte(itemIndex, groupOrDevice));
        }

        public byte[] CreateReadSlaveTypeRequest(byte channel, byte device)
        {
            return CreateRequest(channel, Command.INSTANCE_INFO, device);
        }
    }
}
