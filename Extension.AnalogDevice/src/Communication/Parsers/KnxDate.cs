/*
 * A KNX date (three bytes: day, month, year) as the device sends it inside RdDateTime. Years 0 to
 * 89 are 2000 to 2089 and 90 to 99 are 1990 to 1999.
 */
namespace lanleLor.AnalogDevice.Communication.Parsers
{
    public class KnxDate
    {
        public KnxDate(byte[] bytes)
        {
            if (bytes == null || bytes.Length < 3)
                return;

            Day = bytes[0] & 0x1F;
            Month = bytes[1] & 0x0F;
            var year = bytes[2] & 0x7F;
            Year = year < 90 ? 2000 + year : 1900 + year;
        }

        public int Day { get; }
        public int Month { get; }
        public int Year { get; }

        public override string ToString()
        {
            return $"{Day:D2}.{Month:D2}.{Year:D4}";
        }
    }
}
