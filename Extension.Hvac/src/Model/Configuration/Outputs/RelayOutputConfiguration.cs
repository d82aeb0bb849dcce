using lanleLor.Base.Interfaces.Communication;
using Knx.Falcon;
using Extension.Hvac.Interfaces;
using Extension.Hvac.Model.Enums;

namespace Extension.Hvac.Model.Configuration.Outputs
{
    public class RelayOutputConfiguration : IHvacConfigurationPart
    {
        #region Properties

        /// <summary>
        ///     True if active.
        /// </summary>
        public bool IsEnabled { get; protected set; }

        public RelayType RelayType { get; private set; }

        /// <summary>
        ///     Defines the SendState values.
        /// </summary>
        /// <remarks>
        ///     only used if SendStateCycle is used too.
        /// </remarks>
        public byte SendStateValues { get; private set; }

        /// <summary>
        ///     Defines the time intervals in seconds for the SendState.
        /// </summary>
        /// <remarks>
        ///     only used if SendStateValues is used too.
        /// </remarks>
        public ushort SendStateCycle { get; private set; }

        #endregion

        #region IHvacConfigurationPart

        public virtual int Size { get; } = 8;

        public virtual void Initialize(IHvacDevice device, byte[] rawData, ref int offset)
        {
            HvacLogUtils.LogConfigurationBytes(this, rawData, offset, Size);
            IsEnabled = rawData[offset] == 1;
            RelayType = (RelayType)rawData[offset + 1];

            SendStateValues = rawData[offset + 5];
            SendStateCycle = (ushort)(rawData[offset + 6] + (rawData[offset + 7] << 8));

            offset += Size;
        }
        #endregion
    }
}
