using System;
using Extension.Hvac.Interfaces;
using Extension.Hvac.Model.Enums;
using lanleLor.Base.Interfaces.Communication;
using Knx.Falcon;

namespace Extension.Hvac.Model.Configuration.Outputs
{
    public class Valve10VConfiguration : IValveConfiguration
    {
        #region Properties

        /// <summary>
        ///     True, if active.
        /// </summary>
        public bool IsEnabled { get; private set; }

        /// <summary>
        ///     The valve type.
        /// </summary>
        public Valve10VType ValveType { get; private set; }

        /// <summary>
        ///     Defines the time interval in seconds for the SendState.
        /// </summary>
        public ushort SendStateEveryA { get; private set; }

        /// <summary>
        ///     Type of the send output.
        /// </summary>
        public SendOutputType SendOutputType => throw new NotSupportedException();

        #endregion

        #region IHvacConfigurationPart

        public int Size { get; } = 8;


        public GeneralValveType GeneralValveType { get; } = GeneralValveType.Valve010V;

        public void Initialize(IHvacDevice device, byte[] rawData, ref int offset)
        {
            HvacLogUtils.LogConfigurationBytes(this, rawData, offset, Size);
            IsEnabled = rawData[offset] == 0;
            ValveType = (Valve10VType)(rawData[offset + 1] & 0x1);

            offset += Size;
        }

        #endregion
    }
}
