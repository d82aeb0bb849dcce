using Extension.Hvac.Interfaces;
using Extension.Hvac.Model.Enums;
using lanleLor.Base.Interfaces.Communication;
using Knx.Falcon;

namespace Extension.Hvac.Model.Configuration.Outputs
{
    public class FanRelayConfiguration : IFanConfiguration
    {
        #region IHvacConfigurationPart
        
        public int Size { get; } = 28;

        /// <summary>
        /// Initializes the instance from the raw data of the device's configuration data.
        /// These are the 28 bytes which includes component index 63 from 'Get-Value' of indivudal addressing.
        /// </summary>
        /// <param name="device"></param>
        /// <param name="rawData">raw configuration data</param>
        /// <param name="offset">starting index of the configuration data belonging to this configuration part</param>
        public void Initialize(IHvacDevice device, byte[] rawData, ref int offset)
        {
            HvacLogUtils.LogConfigurationBytes(this, rawData, offset, Size);
            ThresholdSpeed01 = rawData[offset + 0];
            ThresholdSpeed12 = rawData[offset + 1];
            ThresholdSpeed23 = rawData[offset + 2];

            NumberOfFanStages = (byte)((rawData[offset + 8] >> 0) & 0x3);
            FanOperatingMode = (FanOperatingMode)((rawData[offset + 8] >> 2) & 0x1);


            Limitation1 = (FanLimitation)rawData[offset + 20];
            Limitation2 = (FanLimitation)rawData[offset + 21];
            Limitation3 = (FanLimitation)rawData[offset + 22];


            offset += Size;
        }

        #endregion

        #region Properties

        /// <summary>
        ///     The threshold speed 01.
        /// </summary>
        public byte ThresholdSpeed01 { get; private set; }

        /// <summary>
        ///     The threshold speed 12.
        /// </summary>
        public byte ThresholdSpeed12 { get; private set; }

        /// <summary>
        ///     The threshold speed 23.
        /// </summary>
        public byte ThresholdSpeed23 { get; private set; }

        /// <summary>
        ///     The number of fan stages.
        /// </summary>
        public byte NumberOfFanStages { get; private set; }

        /// <summary>
        ///     The fan operating mode.
        /// </summary>
        public FanOperatingMode FanOperatingMode { get; private set; }

        /// <summary>
        ///     The limitation for fan level 1.
        /// </summary>
        public FanLimitation Limitation1 { get; private set; }

        /// <summary>
        ///     The limitation for fan level 2.
        /// </summary>
        public FanLimitation Limitation2 { get; private set; }

        /// <summary>
        ///     The limitation for fan level 3.
        /// </summary>
        public FanLimitation Limitation3 { get; private set; }


        public FanType FanType { get; } = FanType.MultiLevel;
        #endregion
    }
}
