/*
 * Decodes a raw four-byte valve response: response code, channel, overwrite flag and control
 * value.
 */
using lanleLor.AnalogDevice;
using lanleLor.AnalogDevice.Communication.Parsers;
using lanleLor.Utils;

namespace lanleLor.Fca.Data
{
    
    public class FcaValveData 
    {
        public const byte SuccessCode = 0x80;
        public byte ResponseCode { get; }
        public byte Channel { get; }
        public AnalogNoYes ObjectValueOverwritten { get; }
        public byte ControlValue { get;} 

        public FcaValveData(byte[] data) 
        {
            // Shorter input leaves ResponseCode at 0, so IsReponseCodeOk is false.
            if (data.Length < 4)
            {
                return;
            }
            ResponseCode = data[0];
            Channel = data[1];
            ObjectValueOverwritten = data[2].GetBitAsByte(0).ToNoYes();
            ControlValue = data[3];
            
        }

        /// <summary>
        /// The byte is promoted to int, so only 0x8F passes: 0x8F - 0x0F = 0x80. ResponseCode 0x00
        /// gives -15 rather than wrapping.
        /// </summary>
        public bool IsReponseCodeOk => ResponseCode - 0x0F == SuccessCode;
    }
}
