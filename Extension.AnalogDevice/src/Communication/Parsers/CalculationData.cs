/*
 * Splits a calculation result response into the response code, the instance, a raw four-byte
 * arithmetic result and the compare flag; input shorter than 7 bytes leaves every property at its
 * default, with AirthmeticResult null.
 */
using System.Linq;
using lanleLor.Utils;

namespace lanleLor.AnalogDevice.Communication.Parsers
{
    public class CalculationData
    {
        public CalculationData(byte[] bytes)
        {
            if (bytes.Count() < 7)
                return;

            ResponseCode = bytes[0];
            CalculationInstance = bytes[1];
            // Bytes 2 to 5 are copied as they are, and the caller interprets them.
            AirthmeticResult = bytes.Skip(2).Take(4).ToArray();
            CompareResult = bytes[6].GetBitAsBool(0);
        }

        public byte ResponseCode { get; private set; }
        public byte CalculationInstance { get; private set; }
        public byte[] AirthmeticResult { get; private set; }
        public bool CompareResult { get; private set; }
    }
}
