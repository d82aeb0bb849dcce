/*
 * Parses one raw configuration byte array into a tree of configuration objects for a four-channel
 * device. Every part reads at a shared offset that is passed by reference and then moves that
 * offset forward by its own fixed Size, so the order of the Initialize calls must match the byte
 * layout exactly. The top-level Initialize reads the general block, then the manual-operation
 * block, then each channel in turn. Each channel reads its application, device, fan, valve, relay,
 * input, controller and setpoint parts. The constructors add up the same part sizes to give the
 * expected total length of each block.
 */
namespace Extension.Vcs.Configuration
{
    using Extension.Hvac;
    using Extension.Hvac.Interfaces;
    using Extension.Hvac.Model;
    using Extension.Hvac.Model.Configuration;
    using Extension.Hvac.Model.Configuration.Inputs;
    using Extension.Hvac.Model.Configuration.Outputs;
    using Extension.Hvac.Model.Enums;
    using System.Collections.Generic;
    using System.Linq;
    /// <summary>
    /// Channel application block that adds three measurement weight bytes to what the base class
    /// parses, and exposes the values through explicit interface members.
    /// </summary>
    public class Vcs4x1ChannelApplicationConfiguration : HvacChannelApplicationConfigurationBase, IHvacChannelApplicationConfiguration, IHvacConfigurationPart
    {
        /// <summary>
        /// The block is 10 bytes long. The weights are read from relative bytes 6, 7 and 8, and
        /// byte 9 is skipped.
        /// </summary>
        public override int Size => 10;

        /// <summary>
        /// Hides the base Initialize with new, so it only runs when called through this type. The
        /// base call takes the offset by value, so only this method moves it forward. Example: with
        /// offset 100, the weights come from bytes 106, 107 and 108, and offset ends at 110.
        /// </summary>
        public new void Initialize(IHvacDevice device, byte[] rawData, ref int offset)
        {
            base.Initialize(rawData, offset);
            this.WeightInternalMeasurement = rawData[this.Size + offset - 4];
            this.WeightExternalMeasurement1 = rawData[this.Size + offset - 3];
            this.WeightExternalMeasurement2 = rawData[this.Size + offset - 2];
            offset += this.Size;
        }

        /// <summary>
        /// These explicit interface members return the base properties, so callers that use the
        /// interface see the values parsed in Initialize.
        /// </summary>
        DeviceFunction IHvacChannelApplicationConfiguration.DeviceFunction => base.DeviceFunction;

        HeatingStage IHvacChannelApplicationConfiguration.HeatingStage => base.HeatingStage;

        HeatingCoolingSystemType IHvacChannelApplicationConfiguration.HeatingCoolingSystemType => base.HeatingCoolingSystemType;

        HeatingStage IHvacChannelApplicationConfiguration.AdditionalHeatingStage => base.AdditionalHeatingStage;

        CoolingStage IHvacChannelApplicationConfiguration.CoolingStage => base.CoolingStage;

        Monitoring IHvacChannelApplicationConfiguration.WindowStatusMonitoring => base.WindowStatusMonitoring;

        Monitoring IHvacChannelApplicationConfiguration.DewPointMonitoring => base.DewPointMonitoring;

        Monitoring IHvacChannelApplicationConfiguration.LevelStatusMonitoring => base.LevelStatusMonitoring;

        CoolingStage IHvacChannelApplicationConfiguration.AdditionalCoolingStage => base.AdditionalCoolingStage;

        OutputForHeatingOrCoolingStage IHvacChannelApplicationConfiguration.OutputForHeatingStage => base.OutputForHeatingStage;

        OutputForHeatingOrCoolingStage IHvacChannelApplicationConfiguration.OutputForCoolingStage => base.OutputForCoolingStage;

        OutputForHeatingOrCoolingStage IHvacChannelApplicationConfiguration.AdditionalOutputForHeatingStage => base.AdditionalOutputForHeatingStage;

        OutputForHeatingOrCoolingStage IHvacChannelApplicationConfiguration.AdditionalOutputForCoolingStage => base.AdditionalOutputForCoolingStage;

        byte IHvacChannelApplicationConfiguration.WeightInternalMeasurement => base.WeightInternalMeasurement;

        byte IHvacChannelApplicationConfiguration.WeightExternalMeasurement1 => base.WeightExternalMeasurement1;

        byte IHvacChannelApplicationConfiguration.WeightExternalMeasurement2 => base.WeightExternalMeasurement2;
    }

    public class Vcs4x1ChannelConfiguration : HvacChannelConfiguration<Vcs4x1ChannelApplicationConfiguration, Vcs4x1ChannelDeviceConfiguration, NoFansConfiguration, ChannelPwmValveConfiguration, NoRelaysConfiguration>
    {
        /// <summary>
        /// Size adds up the part sizes plus 2 for the two bytes that Initialize skips between the
        /// relays and the inputs. Change both places together, or later channels will be read at
        /// the wrong offset.
        /// </summary>
        public Vcs4x1ChannelConfiguration(byte channel) : base(0, 2, 1, 1, 1, 0)
        {
            this.Channel = channel;
            this.ParaControllerConfiguration = new VcsParaControllerConfiguration();
            this.ParaSetPointConfiguration = new ParaSetpointConfiguration();
            this.Size = this.Application.Size + this.Device.Size + this.FanConfiguration.Size + this.ValvesConfigurations.Size + this.RelaysConfigurations.Sum(rc => rc.Size) + this.InputConfigurations.Sum(aic => aic.Size) + this.ParaControllerConfiguration.Size + this.ParaSetPointConfiguration.Size + 2;
        }

        /// <summary>
        /// Each call moves offset past its own part, so this sequence is the channel's byte layout.
        /// Reordering the calls would shift every field that follows.
        /// </summary>
        public override void Initialize(IHvacDevice device, byte[] rawData, ref int offset)
        {
            HvacLogUtils.LogConfigurationBytes(this, rawData, offset, this.Size);
            this.Application.Initialize(device, rawData, ref offset);
            this.Device.Initialize(device, rawData, ref offset);
            this.FanConfiguration.Initialize(device, rawData, ref offset);
            this.ValvesConfigurations.Initialize(device, rawData, ref offset);
            foreach (RelayOutputConfiguration c in this.RelaysConfigurations)
            {
                c.Initialize(device, rawData, ref offset);
            }

            // Skips two bytes between the relay and input sections. This matches the +2 in the
            // constructor's Size.
            offset += 2;
            foreach (InputConfiguration c in this.InputConfigurations)
            {
                c.Initialize(device, rawData, ref offset);
            }

            this.ParaControllerConfiguration.Initialize(device, rawData, ref offset);
            this.ParaSetPointConfiguration.Initialize(device, rawData, ref offset);
        }
    }

    public class Vcs4x1ChannelDeviceConfiguration : IHvacChannelDeviceConfiguration, IHvacConfigurationPart
    {
        public bool CyclicalMonitoring { get; private set; }
        public byte SetpointUserRecoveryHeat { get; }
        public byte SetpointUserRecoveryCool { get; }
        public ushort MonitorTimeInterval { get; }
        public bool OperatingModeMonitoringEnabled { get; private set; }
        public bool HeatingCoolingMonitoringEnabled { get; private set; }
        public bool WindowContactMonitoringEnabled { get; private set; }
        public bool DewPointMonitoringEnabled { get; private set; }
        public bool LevelSensorMonitoringEnabled { get; private set; }
        public ushort MonitorTimeIntervalHeatingCooling { get; private set; }
        public ushort MonitorTimeIntervalHeatingPump { get; }
        public ushort MonitorTimeIntervalHeatingPumpFail { get; }
        public ushort MonitorTimeIntervalHeatingRepairMode { get; private set; }
        public ushort MonitorTimeIntervalForHeating { get; private set; }
        public ushort MonitorTimeIntervalForWindowContact { get; private set; }
        public ushort MonitorTimeIntervalForDewPoint { get; private set; }
        public ushort MonitorTimeIntervalForLevelSensor { get; private set; }
        /// <summary>
        /// The block is 24 bytes long. Flags come from relative byte 3, and the four time intervals
        /// fill the last eight bytes.
        /// </summary>
        public int Size => 24;


        public void Initialize(IHvacDevice device, byte[] rawData, ref int offset)
        {
            HvacLogUtils.LogConfigurationBytes(this, rawData, offset, this.Size);
            // Bits 2 to 7 of relative byte 3 (masks 0x04 to 0x80) give the six flags. Bits 0 and 1
            // are not read here.
            this.CyclicalMonitoring = (rawData[offset + 3] & 0b0100) == 0b0100;
            this.OperatingModeMonitoringEnabled = (rawData[offset + 3] & 0b1000) == 0b1000;
            this.HeatingCoolingMonitoringEnabled = (rawData[offset + 3] & 0b10000) == 0b10000;
            this.WindowContactMonitoringEnabled = (rawData[offset + 3] & 0b100000) == 0b100000;
            this.DewPointMonitoringEnabled = (rawData[offset + 3] & 0b1000000) == 0b1000000;
            this.LevelSensorMonitoringEnabled = (rawData[offset + 3] & 0b10000000) == 0b10000000;

            // Each interval is little-endian, with the low byte first. Heating uses relative bytes
            // 16 and 17, the window contact uses 18 and 19, the dew point uses 20 and 21, and the
            // level sensor uses 22 and 23. Example: bytes 0x2C, 0x01 give 0x012C = 300.
            this.MonitorTimeIntervalForHeating =
                (ushort)(rawData[offset + this.Size - 7] << 8 | rawData[offset + this.Size - 8]);
            this.MonitorTimeIntervalForWindowContact =
                (ushort)(rawData[offset + this.Size - 5] << 8 | rawData[offset + this.Size - 6]);
            this.MonitorTimeIntervalForDewPoint =
                (ushort)(rawData[offset + this.Size - 3] << 8 | rawData[offset + this.Size - 4]);
            this.MonitorTimeIntervalForLevelSensor =
                (ushort)(rawData[offset + this.Size - 1] << 8 | rawData[offset + this.Size - 2]);
            offset += this.Size;
        }
    }

    /// <summary>
    /// Abstract root of the device configuration. A subclass chooses through the constructor
    /// argument whether a manual-operation block is part of the layout.
    /// </summary>
    public abstract class Vcs4x1Configuration : IHvacDeviceConfiguration, IHvacConfigurationPart
    {
        public const int NumberOfChannels = 4;
        public int Size { get; }

        protected Vcs4x1Configuration(bool hasManualOperation)
        {
            this.HeatingSetPointsConfiguration = new SetpointConfiguration(HeatingOrCoolingMode.Heating);
            this.CoolingSetPointsConfiguration = new SetpointConfiguration(HeatingOrCoolingMode.Cooling);
            this.GeneralConfiguration = new Extension.Hvac.Model.Enums.GeneralConfiguration();
            this.ControllerComponents = new ControllerComponents();
            // The choice of manual-operation object changes this block's Size, and with it where
            // the channel data starts.
            this.ManualOperationConfiguration = hasManualOperation
                ? new ManualOperationConfiguration()
                : new NoManualOperationConfiguration();
            // Creates channels 0 to 3 and stores them as an array. The Size sum and Initialize
            // then visit the same instances in channel order.
            this.ChannelsConfigurations =
                Enumerable.Range(0, NumberOfChannels).Select(ch => new Vcs4x1ChannelConfiguration((byte) ch)).ToArray();
            // Size counts only the parts that Initialize reads. The setpoint configurations and
            // controller components are created in this constructor but are neither counted nor
            // parsed.
            this.Size = this.GeneralConfiguration.Size + this.ManualOperationConfiguration.Size +
                        this.ChannelsConfigurations.Sum(cc => cc.Size);
        }

        public void Initialize(IHvacDevice device, byte[] rawData, ref int offset)
        {
            HvacLogUtils.LogConfigurationBytes(this, rawData, offset, this.Size);
            this.GeneralConfiguration.Initialize(device, rawData, ref offset);
            this.ManualOperationConfiguration.Initialize(device, rawData, ref offset);
            // The channels lie one after another in the buffer, and each starts where the previous
            // one left offset.
            foreach (IHvacChannelConfiguration c in this.ChannelsConfigurations)
            {
                c.Initialize(device, rawData, ref offset);
            }
        }

        public SetpointConfiguration HeatingSetPointsConfiguration { get; set; }
        public SetpointConfiguration CoolingSetPointsConfiguration { get; set; }
        public ControllerComponents ControllerComponents { get; }
        public ActuatingValues ActuatingValues { get; }
        public Extension.Hvac.Model.Enums.GeneralConfiguration GeneralConfiguration { get; }
        public ManualOperationConfiguration ManualOperationConfiguration { get; }
        public IEnumerable<IHvacChannelConfiguration> ChannelsConfigurations { get; }
    }

    /// <summary>
    /// A 124-byte controller parameter block, of which only the first three bytes are turned into
    /// properties.
    /// </summary>
    public class VcsParaControllerConfiguration : IHvacConfigurationPart
    {
        public int Size => 124;
        public byte MinCtrlValBasic { get; private set; }
        public bool SummerCompensation { get; private set; }
        public byte CycleCurrentRoomTemperature { get; private set; }

        public void Initialize(IHvacDevice device, byte[] rawData, ref int offset)
        {
            this.MinCtrlValBasic = rawData[offset];
            // Any nonzero byte counts as true, not only 1.
            this.SummerCompensation = rawData[offset + 1] != 0;
            this.CycleCurrentRoomTemperature = rawData[offset + 2];

            // Moves offset past the whole 124-byte block, not just the three bytes read, so
            // ParaSetPointConfiguration starts right after it.
            offset += this.Size;
        }
    }
}
