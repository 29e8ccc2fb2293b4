/*
 * WPF value converter that turns a width into the matching height of a 4:3 area; only the forward
 * direction is supported.
 */
using System;
using System.Windows.Data;

namespace CALRIVEX.control.GUI.LPanel
{
    // 「横：４」を「縦：３」に変換するコンバータ
    class ConverterWidth4ToHeight3 : IValueConverter
    {
        #region IValueConverter メンバ

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The value must be a boxed double or the cast throws; for example 800 gives 800 * 3 /
            // 4 = 600.
            return (double)value * 3 / 4;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
