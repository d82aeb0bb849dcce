/*
 * Decodes the common part of a channel's application configuration from a byte block that starts
 * at offset and is Size bytes long. Subclasses supply Size and may extend Initialize. Byte 0 holds
 * the device function, and bytes 1 to 5 pack stage, output, monitoring and sensor fields into
 * small bit groups. The three measurement weights are found by counting back from the end of the
 * block. Initialize takes offset by value and does not advance it, so the caller must step past
 * the block.
 */
using lanleLor.Base.Interfaces.Communication;
using Knx.Falcon;
using Extension.Hvac.Interfaces;
using Extension.Hvac.Model.Enums;

namespace Extension.Hvac.Model.Configuration
{
    public abstract class HvacChannelApplicationConfigurationBase
    {

        #region Properties

        public abstract int Size { get; }

        public DeviceFunction DeviceFunction { get; protected set; }
        public HeatingStage HeatingStage { get; protected set; }
        public HeatingCoolingSystemType HeatingCoolingSystemType { get; protected set; }
        public HeatingStage AdditionalHeatingStage { get; protected set; }
        public CoolingStage CoolingStage { get; protected set; }
        public CoolingStage AdditionalCoolingStage { get; protected set; }
        public OutputForHeatingOrCoolingStage OutputForHeatingStage { get; protected set; }
        public OutputForHeatingOrCoolingStage OutputForCoolingStage { get; protected set; }
        public OutputForHeatingOrCoolingStage AdditionalOutputForHeatingStage { get; protected set; }
        public OutputForHeatingOrCoolingStage AdditionalOutputForCoolingStage { get; protected set; }
        public Monitoring WindowStatusMonitoring { get; protected set; }
        public Monitoring DewPointMonitoring { get; protected set; }
        public Monitoring LevelStatusMonitoring { get; protected set; }
        public TemperatureInput TemperatureInput { get; protected set; }

        public byte WeightInternalMeasurement { get; protected set; }
        public byte WeightExternalMeasurement1 { get; protected set; }
        public byte WeightExternalMeasurement2 { get; protected set; }

        #endregion

        protected virtual void Initialize(byte[] rawData, int offset)
        {
            DeviceFunction = (DeviceFunction)rawData[offset];
            // Byte 1 holds the heating stage in bits 0-2 and the additional heating stage in bits
            // 3-5. For example, 0x1A gives HeatingStage 2 and AdditionalHeatingStage 3.
            HeatingStage = (HeatingStage)((rawData[offset + 1] >> 0) & 0x7);
            AdditionalHeatingStage = (HeatingStage)((rawData[offset + 1] >> 3) & 0x7);
            // Byte 2 holds the cooling stage in bits 0-1, the additional cooling stage in bits 2-3
            // and the system type in bit 6.
            CoolingStage = (CoolingStage)((rawData[offset + 2] >> 0) & 0x3);
            AdditionalCoolingStage = (CoolingStage)((rawData[offset + 2] >> 2) & 0x3);
            HeatingCoolingSystemType = (HeatingCoolingSystemType)((rawData[offset + 2] >> 6) & 0x1);

            // Byte 3 packs four 2-bit output selectors, from the low bits to the high bits. For
            // example, 0xE4 gives 0, 1, 2 and 3.
            OutputForHeatingStage = (OutputForHeatingOrCoolingStage)((rawData[offset + 3] >> 0) & 0x3);
            OutputForCoolingStage = (OutputForHeatingOrCoolingStage)((rawData[offset + 3] >> 2) & 0x3);
            AdditionalOutputForHeatingStage = (OutputForHeatingOrCoolingStage)((rawData[offset + 3] >> 4) & 0x3);
            AdditionalOutputForCoolingStage = (OutputForHeatingOrCoolingStage)((rawData[offset + 3] >> 6) & 0x3);

            // Byte 4 uses bits 0-1 and 3-4, and bit 2 is not read.
            WindowStatusMonitoring = (Monitoring)((rawData[offset + 4] >> 0) & 0x3);
            DewPointMonitoring = (Monitoring)((rawData[offset + 4] >> 3) & 0x3);

            LevelStatusMonitoring = (Monitoring)((rawData[offset + 5] >> 0) & 0x3);
            TemperatureInput = (TemperatureInput)((rawData[offset + 5] >> 3) & 0x3);

            // The weights sit at Size-6 to Size-4 within the block, so the last three bytes are
            // skipped. For example, with Size 20 and offset 0, bytes 14, 15 and 16 are read.
            WeightInternalMeasurement = rawData[Size + offset - 6];
            WeightExternalMeasurement1 = rawData[Size + offset - 5];
            WeightExternalMeasurement2 = rawData[Size + offset - 4];

        }

    }
}
