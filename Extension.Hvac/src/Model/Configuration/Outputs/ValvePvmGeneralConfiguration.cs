using System;
using lanleLor.Base.Interfaces.Communication;
using Extension.Hvac.Interfaces;

namespace Extension.Hvac.Model.Configuration.Outputs
{
    public class ValvePvmGeneralConfiguration : IValveGeneralConfiguration
    {
        #region Properties

        /// <summary>
        ///     Initializes or clears the valve.
        /// </summary>
        /// <remarks>
        ///     only used for PVM valves 
        ///     Precondition: minimum OffTime: 1 minute
        ///     Condition: can not be less than 1 minute
        /// </remarks>
        public ushort ReversingTime { get; private set; }

        /// <summary>
        ///     The number of changes until adjust.
        /// </summary>
        /// <remarks>
        ///     only used for PVM valves 
        ///     1=1…30, only used for purging the valve. If the valve is closed for this number of times, a purge
        ///     will be performed
        /// </remarks>
        public ushort NumberOfChangesUntilAdjust { get; private set; }

        #endregion
        #region IHvacConfigurationPart

        public int Size { get; } = 8;


        public void Initialize(IHvacDevice device, byte[] rawData, ref int offset)
        {
            HvacLogUtils.LogConfigurationBytes(this, rawData, offset, Size);
            ReversingTime = BitConverter.ToUInt16(rawData, offset + 2);
            NumberOfChangesUntilAdjust = BitConverter.ToUInt16(rawData, offset + 6);

            offset += Size;
        }

        #endregion
    }
}
