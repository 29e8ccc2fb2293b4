/*
 * Maps an int binding value to a Visibility: 1 gives Visible, 2 gives Collapsed, and any other int
 * or non-int value gives Hidden. Converting back always returns null.
 */
using System;
using System.Windows.Data;
using System.Windows;

namespace CALRIVEX.control.GUI.FRPanel
{
	public class VisibilityConverter : IValueConverter
	{
		public object Convert( object value, Type targetType, object parameter, System.Globalization.CultureInfo culture )
		{
			Visibility vis = Visibility.Hidden;

			if ( value is int ) {
				if ( (int)value == 1 ) {
					vis = Visibility.Visible;
				}
				else if ( (int)value == 2 ) {
					vis = Visibility.Collapsed;
				}
			}

			return vis;
		}

		public object ConvertBack( object value, Type targetType, object parameter, System.Globalization.CultureInfo culture )
		{
			return null;
		}
	}
}
