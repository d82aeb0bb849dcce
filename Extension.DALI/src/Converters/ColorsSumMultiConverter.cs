/*
 * Blends one background brush for an address cell from five boolean states, by adding fixed
 * translucent colours on a transparent base. A multi-binding supplies the states in a fixed order.
 * The converter applies rules by which some states hide others, so only the final sum reaches the
 * view. It converts one way only.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using System.Windows.Markup;
using System.Windows.Media;

namespace Extension.DALI.Converters
{
    public class ColorsSumMultiConverter : MarkupExtension, IMultiValueConverter
    {
        private static ColorsSumMultiConverter _colorsSumMultiConverter;

        #region Constructors

        public ColorsSumMultiConverter()
        {
        }

        #endregion

        #region Methods

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // Every use in markup gets the same cached instance, and the first call creates it.
            return _colorsSumMultiConverter ?? (_colorsSumMultiConverter = new ColorsSumMultiConverter());
        }

        #endregion

        #region IMultiValueConverter 

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            var backgroung = new SolidColorBrush(new Color { A = 00, R = 00, G = 00, B = 00 });

            // Each value is unboxed to bool, so an unset or non-bool binding value throws instead
            // of being ignored.
            var flags = values.Select(i => (bool)i).ToList();

            // With fewer than five values the cell stays fully transparent, and any values beyond
            // the fifth are ignored.
            if (flags.Count < 5)
                return backgroung;

            var isInHighlightGroup = flags[0];
            var toBeOverlappedInGroup = flags[1];
            var error = flags[2];
            var warning = flags[3];
            var isAddressInSelectedGroup = flags[4];

            // Colours are summed with Color's + operator, so the tints stack. A highlighted,
            // selected address without an error gets the highlight plus the full selection tint,
            // and its error and warning tints are skipped because it is highlighted.
            if (isInHighlightGroup)
                backgroung.Color += _highlightBrush;
            if (toBeOverlappedInGroup)
                backgroung.Color += _isInOverlappingGroupBrush;
            if (error && !isInHighlightGroup)
                backgroung.Color += _errorBrush;
            if (warning && !isInHighlightGroup && !isAddressInSelectedGroup)
                backgroung.Color += _warningBrush;
            // Selection uses the fainter tint when the address also has an error, so the error
            // tint still shows. For example, an address that has an error and is selected but not
            // highlighted gets the error tint plus the light selection tint.
            if (isAddressInSelectedGroup)
                if (error)
                    backgroung.Color += _lightSelectionBrush;
                else
                    backgroung.Color += _selectionBrush;

            return backgroung;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // Nothing is converted back, and an empty array is returned.
            return new object[0];
        }

        #endregion

        #region Fields

        private readonly Color _selectionBrush = new Color { A = 0xDD, R = 0x99, G = 0xCE, B = 0xFA };
        private readonly Color _lightSelectionBrush = new Color { A = 0x33, R = 0x99, G = 0xCE, B = 0xFA };
        private readonly Color _highlightBrush = new Color { A = 0x77, R = 0x2F, G = 0x81, B = 0xB5 };
        private readonly Color _isInOverlappingGroupBrush = new Color { A = 0x55, R = 0xFF, G = 0xFF, B = 0xFF };
        private readonly Color _warningBrush = new Color { A = 0x55, R = 0xDE, G = 0xC0, B = 0x1A };
        private readonly Color _errorBrush = new Color { A = 0x40, R = 0xFF, G = 0x00, B = 0x00 };

        #endregion
    }
}
