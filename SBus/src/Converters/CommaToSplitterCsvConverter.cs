/*
 * A CsvHelper converter that writes a double in invariant culture and replaces its decimal point
 * with "->", so 2.5 becomes "2->5". A null value becomes an empty string.
 */
using System.Globalization;
using CsvHelper;
using CsvHelper.Configuration;
using CsvHelper.TypeConversion;

namespace lanleLor.SBus.Converters
{
    public class CommaToSplitterCsvConverter : DefaultTypeConverter
    {
        public override string ConvertToString(object value, IWriterRow row, MemberMapData memberMapData)
        {
            if (value == null)
            {
                return string.Empty;
            }

            return ((double)value).ToString(CultureInfo.InvariantCulture).Replace(",", ".").Replace(".", "->");
        }
    }
}
