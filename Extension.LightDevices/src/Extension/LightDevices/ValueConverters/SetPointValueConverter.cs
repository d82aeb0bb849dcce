/*
 * Converts a set point between hex text and a number for display and editing. Convert accepts an
 * int, a byte, a byte array or a hex string and yields a number, or UnsetValue when there is
 * nothing usable. ConvertBack turns an entered number from 0 to 255 into two-token hex text, whose
 * first token Convert reads back.
 */
namespace Extension.LightDevices.ValueConverters
{
    using System;
    using System.Globalization;
    using System.Linq;
    using System.Windows;
    using System.Windows.Data;

    public class SetPointValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // A boxed int of 0 counts as no value and yields UnsetValue rather than 0.
                if (value == null || (value is int && (int)value == 0))
                {
                    return DependencyProperty.UnsetValue;
                }

                // Ints and bytes are returned as they are, without the range check below.
                if (value is int)
                {
                    return value;
                }

                if (value is byte)
                {
                    return value;
                }

                int number;
                var bytes = value as byte[];
                if (bytes != null)
                {
                    // Only the first byte of the array is used.
                    number = bytes[0];
                }
                else
                {
                    // "0x01" or "0x01 0x00" when resulted from editing data boxes of multiple devices
                    number = int.Parse(((string)value).Split(' ')[0].Replace("0x", string.Empty), NumberStyles.HexNumber);
                }

                // A byte or a two-digit hex token always lands in 0–255, but a longer token such
                // as "0x100" parses to 256 and yields UnsetValue. A value that is neither a byte
                // array nor a string fails the string cast with InvalidCastException, which is
                // caught below.
                if (number < 0 || number > 255)
                {
                    return DependencyProperty.UnsetValue;
                }

                return number;
            }
            catch (InvalidCastException)
            {
                return DependencyProperty.UnsetValue;
            }
            catch (FormatException)
            {
                return DependencyProperty.UnsetValue;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                if (value == null)
                {
                    return DependencyProperty.UnsetValue;
                }

                // make sure the value is not null or empty
                if (value is string && string.IsNullOrEmpty(value.ToString()))
                {
                    return DependencyProperty.UnsetValue;
                }

                // cannot directly cast boxed int to byte, need to change type to int first
                var number = (int)System.Convert.ChangeType(value, typeof(int));

                if (number < 0 || number > 255)
                {
                    return DependencyProperty.UnsetValue;
                }

                // Example: 18 becomes "0x12 0x00", and the second byte is always written as zero.
                return string.Format("0x{0:X2} 0x00", number);
            }
            catch (InvalidCastException)
            {
                return DependencyProperty.UnsetValue;
            }
            catch (FormatException)
            {
                return DependencyProperty.UnsetValue;
            }
        }
    }
}
