/*
 * Decodes one status byte into flags that tell which controller settings of a channel are
 * overwritten, mapping each of the six lowest bits to one flag.
 */
namespace Extension.Hvac.Model
{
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

#region Constructor

        public ControllerOverwrittenValues(byte channel, byte rawValue)
        {
            Channel = channel;
            // Bits 6 and 7 are not read; for example, 0x05 sets only SetPointOverwritten and
            // PComponentHeatingOverwritten.
            SetPointOverwritten = (rawValue & 0x01) == 0x01;
            OperatingModeOverwritten = (rawValue & 0x02) == 0x02;
            PComponentHeatingOverwritten = (rawValue & 0x04) == 0x04;
            IComponentHeatingOverwritten = (rawValue & 0x08) == 0x08;
            PComponentCoolingOverwritten = (rawValue & 0x10) == 0x10;
            IComponentCoolingOverwritten = (rawValue & 0x20) == 0x20;
        }

#endregion Constructor
    }
}
