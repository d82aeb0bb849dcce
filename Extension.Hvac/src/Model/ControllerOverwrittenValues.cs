/*
 * Decodes one byte of override flags for a channel into six booleans. Each boolean is tested
 * against one bit of OverwrittenValues, so the enum members must stay distinct single bits. Bits 6
 * and 7 of the byte are not read.
 */
namespace Extension.Hvac.Model
{
    /// <summary>
    /// Each member is one bit of the override byte. For example, a raw value of 5 sets SetPoint and
    /// PComponentHeat.
    /// </summary>
    public enum OverwrittenValues
    {
        SetPoint        =1,
        OperatingMode   =2,
        PComponentHeat  =4,
        IComponentHeat  =8,
        PComponentCool  =16,
        IComponentCool  =32
    }

    public class ControllerOverwrittenValues
    {
        #region Properties
        public byte Channel { get; }
        public bool SetPointOverwritten { get; }
        public bool OperatingModeOverwritten { get; }
        public bool PComponentHeatingOverwritten { get; }
        public bool IComponentHeatingOverwritten { get; }
        public bool PComponentCoolingOverwritten { get; }
        public bool IComponentCoolingOverwritten { get; }
        #endregion Properties

        public ControllerOverwrittenValues(byte channel, byte rawValue)
        {
            Channel = channel;
            // Each test masks one bit and compares the result with that bit, so other set bits
            // never affect it.
            SetPointOverwritten = (rawValue & (byte)OverwrittenValues.SetPoint) == (byte)OverwrittenValues.SetPoint;
            OperatingModeOverwritten = (rawValue & (byte)OverwrittenValues.OperatingMode) == (byte)OverwrittenValues.OperatingMode;
            PComponentHeatingOverwritten = (rawValue & (byte)OverwrittenValues.PComponentHeat) == (byte)OverwrittenValues.PComponentHeat;
            IComponentHeatingOverwritten = (rawValue & (byte)OverwrittenValues.IComponentHeat) == (byte)OverwrittenValues.IComponentHeat;
            PComponentCoolingOverwritten = (rawValue & (byte)OverwrittenValues.PComponentCool) == (byte)OverwrittenValues.PComponentCool;
            IComponentCoolingOverwritten = (rawValue & (byte)OverwrittenValues.IComponentCool) == (byte)OverwrittenValues.IComponentCool;
        }
    }
}
