/*
 * Builds a tile's background brush from four boolean flags by adding fixed ARGB tints onto
 * transparent black. The values are read in the order selected, in overlapping groups, error,
 * warning. Fewer than four values give the transparent brush unchanged. The error and warning
 * tints are skipped whenever the tile is selected, so selection hides them.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using System.Windows.Markup;
using System.Windows.Media;

namespace lanleLor.Talmevio.Views.Dali.Converters
{
    public class ColorsSumMultiConverter : MarkupExtension, IMultiValueConverter
    {
        private static ColorsSumMultiConverter _colorsSumMultiConverter;
        private readonly Color _selectionBrush = new Color {A = 119, R = 47, G = 129, B = 181};
        private readonly Color _isInOverlappingGroupBrush = new Color { A = 85, R = 255, G = 255, B = 255 };
        private readonly Color _warningBrush = new Color { A = 85, R = 222, G = 192, B = 26 };
        private readonly Color _errorBrush = new Color { A = 64, R = 255, G = 0, B = 0 };

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // Every XAML use receives one shared instance, which works because Convert keeps no
            // per-call state.
            return _colorsSumMultiConverter ?? (_colorsSumMultiConverter = new ColorsSumMultiConverter());
        }

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            var resultBrush = new SolidColorBrush(new Color { A = 0, R = 0, G = 0, B = 0 });

            // Every value must be a bool; any other value, such as an unset binding value, makes
            // the cast throw.
            var list = values.Select(i => (bool) i).ToList();

            if (list.Count < 4)
            {
                return resultBrush;
            }
            if (list[0])
            {
                // Adding Color values combines them channel by channel, so several active flags
                // stack their tints.
                resultBrush.Color += _selectionBrush;
            }
            if (list[1])
            {
                resultBrush.Color += _isInOverlappingGroupBrush;
            }
            if (list[2] && !list[0])
            {
                resultBrush.Color += _errorBrush;
            }
            if (list[3] && !list[0])
            {
                resultBrush.Color += _warningBrush;
            }

            return resultBrush;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
