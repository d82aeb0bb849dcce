/*
 * A CsvHelper converter that rounds a double to one decimal and writes it with a comma as the
 * decimal mark, so 3.46 becomes "3,5". A null value becomes an empty string.
 */
using System;
using System.Globalization;
using CsvHelper;
using CsvHelper.Configuration;
using CsvHelper.TypeConversion;

namespace lanleLor.SBus.Converters
{
    public class RoundCsvConverter : DefaultTypeConverter
    {
        public override string ConvertToString(object value, IWriterRow row, MemberMapData memberMapData)
        {
            if (value == null)
            {
                return string.Empty;
            }

            return Math.Round((double)value, 1).ToString(CultureInfo.InvariantCulture).Replace('.', ',');
        }
    }
}
