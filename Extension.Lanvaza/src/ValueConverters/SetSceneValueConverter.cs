/*
 * Converts between the scene number the device calls (CallScene, 0..63) and the value that stores
 * the current positions as that scene (SetScene): the same number with bit 7 set, so CallScene 0
 * gives SetScene 128.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace lanleLor.Lanvaza.ValueConverters
{
    public class SetSceneValueConverter : IValueConverter
    {
        private const int StoreSceneFlag = 0x80;

        /// <summary>
        /// SetScene to CallScene.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return System.Convert.ToInt32(value) & ~StoreSceneFlag;
        }

        /// <summary>
        /// CallScene to SetScene.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return System.Convert.ToInt32(value) | StoreSceneFlag;
        }
    }
}
