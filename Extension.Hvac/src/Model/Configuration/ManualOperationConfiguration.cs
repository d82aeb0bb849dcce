
/*
 * Reads the manual-operation part as a 4-byte block and sets Enabled. The offset advances by Size,
 * which subclasses may change because its setter is protected.
 */
namespace Extension.Hvac.Model.Configuration
{
    public class ManualOperationConfiguration : Interfaces.IHvacConfigurationPart
    {

        #region Properties

        public bool Enabled { get; protected set; }

        #endregion
        #region IHvacConfigurationPart


        public int Size { get; protected set; } = 4;

        public virtual void Initialize(Interfaces.IHvacDevice device, byte[] rawData, ref int offset)
        {
            HvacLogUtils.LogConfigurationBytes(this, rawData, offset, Size);
            Enabled = rawData[0] == 0; // in fact enabled/disabled is included in the error byte
            // Advancing by Size keeps the next configuration part aligned.
            offset += Size;
        }

        #endregion
    }
}
