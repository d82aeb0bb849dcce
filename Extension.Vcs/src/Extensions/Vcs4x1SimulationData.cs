/*
 * Simulation data of the VCS 4x1: the configuration bytes the device returns through function
 * property 204 (general part, manual operation, then four channels of 348 bytes each), and the
 * answers to the monitoring reads of function property 201, registered under the operation names
 * HvacDeviceBase gives them. Each channel has a thermoelectric PWM valve with automatic purge, two
 * temperature inputs and a window contact; everything else is zero.
 */
using Extension.Hvac.Model;
using Extension.Hvac.Model.Enums;
using Extension.Vcs.Configuration;
using Extension.Vcs.Devices;
using lanleLor.Base;

namespace Extension.Vcs.Extensions
{
    public static class Vcs4x1SimulationData
    {
        private const int GeneralSize = 8;
        private const int ManualOperationSize = 4;
        private const int ChannelSize = 348;
        // Offsets inside a channel: application 10, device 24, PWM valve 12, purge 8, valve general 8,
        // 2 bytes, then the three inputs of 44 bytes.
        private const int DeviceOffset = 10;
        private const int ValveOffset = 34;
        private const int PurgeOffset = 46;
        private const int FirstInputOffset = 64;
        private const int InputSize = 44;

        public static byte[] CreateConfigurationBytes()
        {
            var bytes = new byte[new Vcs4x1DeviceConfiguration().Size];
            for (var channel = 0; channel < Vcs4x1Configuration.NumberOfChannels; channel++)
            {
                var start = GeneralSize + ManualOperationSize + channel * ChannelSize;
                bytes[start] = (byte)DeviceFunction.ControllerDevice;
                bytes[start + 1] = 0x01; // one heating stage
                bytes[start + DeviceOffset + 3] = 0b0100; // cyclical monitoring
                bytes[start + ValveOffset] = (byte)ValvePwmType.Thermoelectric;
                bytes[start + PurgeOffset] = (byte)Purge.Auto;
                bytes[start + FirstInputOffset] = (byte)InputType.Temperature;
                bytes[start + FirstInputOffset + InputSize] = (byte)InputType.Temperature;
                bytes[start + FirstInputOffset + 2 * InputSize] = (byte)InputType.WindowContact;
            }
            return bytes;
        }

        public static void RegisterStateAnswers(SimulatedDevice simulatedDevice)
        {
            simulatedDevice.RegisterSimulatedProperty("Read.ChangesetNumber", new byte[] { 0x00, 0x01 });
            simulatedDevice.RegisterSimulatedProperty("Read.ApplicationState", new byte[] { 0x01 });
            // Heating and cooling setpoint parameters (comfort, standby, economy, protection in
            // hundredths of °C: 21/19/17/7 and 24/26/28/35) and the P/I components (2.00 K and
            // 150 min for heating and cooling) are read for channel 0.
            Register(simulatedDevice, FunctionId.Ctrl, 0, 0, "RpfGetHeatSetpointParams", new byte[] { 0x00, 0x34, 0x08, 0x6C, 0x07, 0xA4, 0x06, 0xBC, 0x02 });
            Register(simulatedDevice, FunctionId.Ctrl, 0, 0, "RpfGetCoolSetpointParams", new byte[] { 0x00, 0x60, 0x09, 0x28, 0x0A, 0xF0, 0x0A, 0xAC, 0x0D });
            Register(simulatedDevice, FunctionId.Ctrl, 0, 0, "RpfGetPiComponents", new byte[] { 0x00, 0xC8, 0x00, 0x96, 0x00, 0xC8, 0x00, 0x96, 0x00 });
            for (byte channel = 0; channel < Vcs4x1Configuration.NumberOfChannels; channel++)
            {
                // Room temperature 21.50 °C, setpoint 21.00 °C, comfort mode, heating.
                Register(simulatedDevice, FunctionId.Ctrl, channel, 0, "RpfGetTempMode", new byte[] { 0x00, 0x66, 0x08, 0x34, 0x08, (byte)OperatingMode.Comfort, (byte)HeatingOrCoolingMode.Heating });
                Register(simulatedDevice, FunctionId.Ctrl, channel, 0, "RpfGetValuesOverwritten", new byte[] { 0x00, 0x00 });
                Register(simulatedDevice, FunctionId.Ctrl, channel, 0, "RpfGetActuatingValues", new byte[] { 0x00, 0x40, 0x00, 0x00, 0x00, 0x00 });
                Register(simulatedDevice, FunctionId.Cym, channel, 0, "Cym", new byte[] { 0x00, 0x00 });
                // The first byte of the valve and input replies is dropped; the valve is at 25 %.
                Register(simulatedDevice, FunctionId.Valve, channel, 0, "ValveInformation", new byte[] { 0x00, 0x40, 0x00, 0x00 });
                Register(simulatedDevice, FunctionId.Input, channel, 0, string.Empty, new byte[] { 0x00, 0x66, 0x08, 0x00 });
                Register(simulatedDevice, FunctionId.Input, channel, 1, string.Empty, new byte[] { 0x00, 0x2C, 0x06, 0x00 });
                Register(simulatedDevice, FunctionId.Input, channel, 2, string.Empty, new byte[] { 0x00, 0x00, 0x00 });
            }
        }

        private static void Register(SimulatedDevice simulatedDevice, FunctionId functionId, byte channel, byte deviceIndex, string taskName, byte[] answer)
        {
            simulatedDevice.RegisterSimulatedProperty(
                HvacDeviceBase<Vcs4x1DeviceConfiguration>.CreateOperationName(PropertyAccess.Read, functionId, channel, deviceIndex, taskName), answer);
        }
    }
}
