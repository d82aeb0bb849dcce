/*
 * Reads the purge mode from the first byte of an 8-byte valve purge block.
 */
using lanleLor.Base.Interfaces.Communication;
using Extension.Hvac.Interfaces;
using Extension.Hvac.Model.Enums;

namespace Extension.Hvac.Model.Configuration.Outputs
{
    public class ValvePurgeConfiguration : IValvePurgeConfiguration
    {
        #region Properties

        /// <summary>
        ///     The type of purging.
        /// </summary>
        public Purge PurgeMode { get; private set; }

        #endregion

        public int Size { get; } = 8;

        public void Initialize(IHvacDevice device, byte[] rawData, ref int offset)
        {
            HvacLogUtils.LogConfigurationBytes(this, rawData, offset, Size);
            PurgeMode = (Purge)rawData[offset];

            // The other seven bytes are skipped, but the offset still advances by all 8 so the
            // following part stays aligned.
            offset += Size;
        }
    }
}
