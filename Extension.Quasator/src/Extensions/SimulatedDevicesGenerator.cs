/*
 * Builds a simulated energy-metering device for offline use by registering fixed byte responses
 * under property keys. The one method creates the device, registers a configuration block, then
 * six value types for each of sub-meters 0, 1 and 2, then two keys given as literal strings, then
 * the meter values, start and stop parameters and statuses, and returns the filled device.
 */
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Quasator.Model;

namespace lanleLor.Quasator.Extensions
{
    static class SimulatedDevicesGenerator
    {
        /// <summary>
        /// Called from simulation-mode setup with the extension's branding and device type, and the
        /// extension itself is passed on to the device constructor.
        /// </summary>
        internal static SimulatedDevice CreateSimulatedDevice(IBranding branding, ushort deviceType,string deviceName, IExtension extension)
        {
            var device = new SimulatedDevice(branding, 1, deviceType,extension);
           // Registers one fixed byte block under the key rendered from the configuration
           // operation.
           device.RegisterSimulatedProperty(Operation.ReadConfiguraiton.Render(), new byte[]{ 0x21, 0x12, 0x00, 0x00 , 0x00, 0x00, 0x00, 0x00 , 0x00, 0x00, 0x81, 0x42, 0x00, 0x00, 0x00, 0x00 , 0x00, 0x00, 0x00, 0x00 , 0x81, 0x21, 0x00, 0x00 , 0x00, 0x00, 0x00, 0x00 , 0x00, 0x00, 0x01, 0x32, 0x00, 0x00 , 0x00, 0x00, 0x00, 0x00 , 0x00, 0x00 });

            // Each sub-meter gets one entry per value type, keyed by rendering the detailed-data
            // operation with the sub-meter index and the type, and every block is four bytes long.
            // Sub-meters 0 and 2 have identical blocks, while sub-meter 1 differs only in its
            // voltage entry.
            device.RegisterSimulatedProperty(Operation.ReadSubMeterDetailedData.Render(0, ValueType.ActivePower), new byte[]{ 0x00, 0x00, 0x00, 0x00 });
            device.RegisterSimulatedProperty(Operation.ReadSubMeterDetailedData.Render(0, ValueType.ApparentPower), new byte[]{ 0x00, 0x00, 0x00, 0x00 });
            device.RegisterSimulatedProperty(Operation.ReadSubMeterDetailedData.Render(0, ValueType.Current), new byte[]{ 0x00, 0x00, 0x00, 0x00 });
            device.RegisterSimulatedProperty(Operation.ReadSubMeterDetailedData.Render(0, ValueType.Voltage), new byte[]{ 0x00, 0x00, 0x00, 0x00 });
            // Crest factor and power factor use the same block for every sub-meter, which differs
            // from the all-zero blocks of the other types.
            device.RegisterSimulatedProperty(Operation.ReadSubMeterDetailedData.Render(0, ValueType.CrestFactor), new byte[]{ 0xff, 0xff, 0x00, 0x00 });
            device.RegisterSimulatedProperty(Operation.ReadSubMeterDetailedData.Render(0, ValueType.PowerFactor), new byte[]{ 0xff, 0xff, 0x00, 0x00 });

            device.RegisterSimulatedProperty(Operation.ReadSubMeterDetailedData.Render(1, ValueType.ActivePower), new byte[]{ 0x00, 0x00, 0x00, 0x00 });
            device.RegisterSimulatedProperty(Operation.ReadSubMeterDetailedData.Render(1, ValueType.ApparentPower), new byte[]{ 0x00, 0x00, 0x00, 0x00 });
            device.RegisterSimulatedProperty(Operation.ReadSubMeterDetailedData.Render(1, ValueType.Current), new byte[]{ 0x00, 0x00, 0x00, 0x00 });
            // This is the only sub-meter entry whose block is neither the zero pattern nor the
            // crest and power factor pattern.
            device.RegisterSimulatedProperty(Operation.ReadSubMeterDetailedData.Render(1, ValueType.Voltage), new byte[]{ 0x43, 0x70, 0x43, 0xd7 });
            device.RegisterSimulatedProperty(Operation.ReadSubMeterDetailedData.Render(1, ValueType.CrestFactor), new byte[]{ 0xff, 0xff, 0x00, 0x00 });
            device.RegisterSimulatedProperty(Operation.ReadSubMeterDetailedData.Render(1, ValueType.PowerFactor), new byte[]{ 0xff, 0xff, 0x00, 0x00 });

            device.RegisterSimulatedProperty(Operation.ReadSubMeterDetailedData.Render(2, ValueType.ActivePower), new byte[]{ 0x00, 0x00, 0x00, 0x00 });
            device.RegisterSimulatedProperty(Operation.ReadSubMeterDetailedData.Render(2, ValueType.ApparentPower), new byte[]{ 0x00, 0x00, 0x00, 0x00 });
            device.RegisterSimulatedProperty(Operation.ReadSubMeterDetailedData.Render(2, ValueType.Current), new byte[]{ 0x00, 0x00, 0x00, 0x00 });
            device.RegisterSimulatedProperty(Operation.ReadSubMeterDetailedData.Render(2, ValueType.Voltage), new byte[]{ 0x00, 0x00, 0x00, 0x00 });
            device.RegisterSimulatedProperty(Operation.ReadSubMeterDetailedData.Render(2, ValueType.CrestFactor), new byte[]{ 0xff, 0xff, 0x00, 0x00 });
            device.RegisterSimulatedProperty(Operation.ReadSubMeterDetailedData.Render(2, ValueType.PowerFactor), new byte[]{ 0xff, 0xff, 0x00, 0x00 });

            // These two keys are literal strings rather than rendered operations, so they carry no
            // sub-meter index.
            device.RegisterSimulatedProperty("Read.ActivePowerTotal", new byte[]{ 0x00, 0x00, 0x00, 0x00 });
            device.RegisterSimulatedProperty("Read.Frequency", new byte[]{ 0x42, 0x48, 0x06, 0x67 });

            // The metering and status pages' reads. Meter values are kWh x 1000, high byte first;
            // the value-and-status blocks add the started flag after the intermediate value. The
            // start and stop parameters follow the configuration block above: meter A starts at a
            // time (Monday 06:30) and stops after a duration (90 minutes), meter B starts by its bit
            // and stops at a time (Friday 18:00), meter C starts at a time (every day 07:00) and
            // stops at a limit (10 kWh), the total meter starts at a time (every day 06:00) and
            // stops by its bit.
            device.RegisterSimulatedProperty(Operation.ReadMeterTotalValue.Render(Meter.A), new byte[]{ 0x00, 0x00, 0x30, 0x39 });
            device.RegisterSimulatedProperty(Operation.ReadMeterTotalValue.Render(Meter.B), new byte[]{ 0x00, 0x00, 0x01, 0xf4 });
            device.RegisterSimulatedProperty(Operation.ReadMeterTotalValue.Render(Meter.C), new byte[]{ 0x00, 0x00, 0x00, 0x00 });
            device.RegisterSimulatedProperty(Operation.ReadMeterTotalValue.Render(Meter.Total), new byte[]{ 0x00, 0x00, 0xb2, 0x6e });
            device.RegisterSimulatedProperty(Operation.ReadSubMeterValueAndStatus.Render(Meter.A), new byte[]{ 0x00, 0x00, 0x03, 0xe8, 0x01, 0x00, 0x00, 0x00 });
            device.RegisterSimulatedProperty(Operation.ReadSubMeterValueAndStatus.Render(Meter.B), new byte[]{ 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 });
            device.RegisterSimulatedProperty(Operation.ReadSubMeterValueAndStatus.Render(Meter.C), new byte[]{ 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 });
            device.RegisterSimulatedProperty(Operation.ReadSubMeterValueAndStatus.Render(Meter.Total), new byte[]{ 0x00, 0x00, 0x03, 0xe8, 0x01, 0x00, 0x00, 0x00 });
            device.RegisterSimulatedProperty(Operation.ReadStartMeterParameters.Render(Meter.A), new byte[]{ 0x26, 0x1e, 0x00, 0x00 });
            device.RegisterSimulatedProperty(Operation.ReadStopMeterParameters.Render(Meter.A), new byte[]{ 0x00, 0x5a, 0x00, 0x00 });
            device.RegisterSimulatedProperty(Operation.ReadStartMeterParameters.Render(Meter.C), new byte[]{ 0x07, 0x00, 0x00, 0x00 });
            device.RegisterSimulatedProperty(Operation.ReadStopMeterParameters.Render(Meter.C), new byte[]{ 0x00, 0x00, 0x27, 0x10 });
            device.RegisterSimulatedProperty(Operation.ReadStopMeterParameters.Render(Meter.B), new byte[]{ 0xb2, 0x00, 0x00, 0x00 });
            device.RegisterSimulatedProperty(Operation.ReadStartMeterParameters.Render(Meter.Total), new byte[]{ 0x06, 0x00, 0x00, 0x00 });

            device.RegisterSimulatedProperty(Operation.ReadSwitchStatus.Render(0), new byte[]{ 0x01, 0x00, 0x00, 0x00 });
            device.RegisterSimulatedProperty(Operation.ReadSwitchStatus.Render(1), new byte[]{ 0x00, 0x00, 0x00, 0x00 });
            device.RegisterSimulatedProperty(Operation.ReadSwitchStatus.Render(2), new byte[]{ 0x00, 0x00, 0x00, 0x00 });
            device.RegisterSimulatedProperty(Operation.ReadOutputStatus.Render(0), new byte[]{ 0x01 });
            device.RegisterSimulatedProperty(Operation.ReadOutputStatus.Render(1), new byte[]{ 0x00 });
            device.RegisterSimulatedProperty(Operation.ReadOutputStatus.Render(2), new byte[]{ 0x00 });
            device.RegisterSimulatedProperty(Operation.ReadMicroControllerActive.Render(), new byte[]{ 0x01, 0x00, 0x00, 0x00 });
            device.RegisterSimulatedProperty(Operation.ReadFrequencyError.Render(), new byte[]{ 0x00, 0x00, 0x00, 0x00 });

            return device;
        }
    }
}
