/*
 * Provides a single-bit test and unpacks a four-byte packed timestamp into text.
 */
namespace Extension.Elvotix.Utils
{
    public static class BitUtils
    {
        /// <summary>
        /// pos counts from the least significant bit, so IsBitSet(0x04, 2) is true.
        /// </summary>
        public static bool IsBitSet(byte b, int pos)
        {
            return (b & (1 << pos)) != 0;
        }

        /// <summary>
        /// Reads data[0] to data[3], so a shorter array throws IndexOutOfRangeException. It adds
        /// 2020 to the year field and zero-pads day, month and hour to two digits, but not minute
        /// or second.
        /// </summary>
        public static string GetDate(this byte[] data)
        {
            var day = data[3] & 0x1F;
            var month = (data[3] >> 5) + ((data[2] << 3) & 0x3F);
            var hour = (data[2] >> 3) + ((data[1] << 5) & 0x3F);
            var minute = (data[1] >> 1) & 0x1F;
            var second = ((data[1] >> 6) + (data[0] << 2)) & 0x0F;
            var year = ((data[0] >> 2) & 0x3F) + 2020;

            var dayString = day < 10 ? $"0{day}" : day.ToString();
            var monthString = month < 10 ? $"0{month}" : month.ToString();
            var hourString = hour < 10 ? $"0{hour}" : hour.ToString();

            return $"{minute}.{second}.{year} / {dayString}:{monthString}:{hourString}"; 
        }
    }
}
