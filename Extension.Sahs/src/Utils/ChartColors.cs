/*
 * Maps a series position or a channel index to a fixed brush so charts colour the same item the
 * same way each time; both mappings fall back to gray for values they do not list.
 */
using System.Windows.Media;

namespace Extension.Elvotix.Utils
{
    public static class ChartColors
    {
        /// <summary>
        /// Positions 0 to 14 each get a distinct brush. Negative values and values of 15 or more
        /// all share gray, so more than fifteen series cannot all be told apart by colour.
        /// </summary>
        public static SolidColorBrush GetColor(int i)
        {
            switch (i)
            {
                case 0:
                    return Brushes.LightBlue;
                case 1:
                    return Brushes.LightCoral;
                case 2:
                    return Brushes.PaleGoldenrod;
                case 3:
                    return Brushes.OrangeRed;
                case 4:
                    return Brushes.BlueViolet;
                case 5:
                    return Brushes.Chocolate;
                case 6:
                    return Brushes.Sienna;
                case 7:
                    return Brushes.CornflowerBlue;
                case 8:
                    return Brushes.Orchid;
                case 9:
                    return Brushes.Thistle;
                case 10:
                    return Brushes.Green;
                case 11:
                    return Brushes.YellowGreen;
                case 12:
                    return Brushes.Red;
                case 13:
                    return Brushes.Blue;
                case 14:
                    return Brushes.Yellow;
                default:
                    return Brushes.Gray;
            }
        }

        /// <summary>
        /// Follows the GetColor sequence: even channels from 34 to 62 map to positions 0 to 14, so
        /// channel 34 + 2k matches GetColor(k); for example, 40 gives position 3, OrangeRed.
        /// Channels 3 to 6, which GroupsProvider gives to groups 1 to 4, share the first four
        /// colours with channels 34 to 40. Odd channels above 6 and all other values are gray.
        /// </summary>
        public static SolidColorBrush GetColorFromChannelIndex(int index)
        {
            switch (index)
            {
                case 34:
                case 3:
                    return Brushes.LightBlue;
                case 36:
                case 4:
                    return Brushes.LightCoral;
                case 38:
                case 5:
                    return Brushes.PaleGoldenrod;
                case 40:
                case 6:
                    return Brushes.OrangeRed;
                case 42:
                    return Brushes.BlueViolet;
                case 44:
                    return Brushes.Chocolate;
                case 46:
                    return Brushes.Sienna;
                case 48:
                    return Brushes.CornflowerBlue;
                case 50:
                    return Brushes.Orchid;
                case 52:
                    return Brushes.Thistle;
                case 54:
                    return Brushes.Green;
                case 56:
                    return Brushes.YellowGreen;
                case 58:
                    return Brushes.Red;
                case 60:
                    return Brushes.Blue;
                case 62:
                    return Brushes.Yellow;
                default:
                    return Brushes.Gray;
            }
        }
    }
}
