/*
 * Reads the response code, the logic instance and the result from the first three bytes; null or
 * shorter input leaves all three at 0.
 */
namespace lanleLor.AnalogDevice.Communication.Parsers
{
        public class LogicData
    {
        public LogicData(byte[] rawData)
        {
            if (rawData == null || rawData.Length < 3)
                return;

            ResponseCode = rawData[0];
            LogicInstance = rawData[1];
            LogicResult = rawData[2];
        }
        public byte ResponseCode { get; private set; }

        public byte LogicInstance { get; private set; }

        public byte LogicResult { get; private set; }
    }
}
