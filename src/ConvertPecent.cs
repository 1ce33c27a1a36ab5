/*
 * Formats a bound value as display text with a trailing percent sign for one-way bindings;
 * converting back returns the value unchanged.
 */
using System;
using System.Windows.Data;

namespace OTAPackager
{
    class ConvertPecent : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {

            return value + " % ";
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value;
        }
    }
}
