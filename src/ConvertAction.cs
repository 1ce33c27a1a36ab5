using System;
using System.Windows.Data;

namespace OTAPackager
{
    /// <summary>
    /// Gives the action text of a progress report as the label's content, e.g. "Create inner
    /// package.". Used only with one-way bindings.
    /// </summary>
    class ConvertAction : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value as string;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Returns the value unchanged; the bindings are one-way so this is not called by them.
            return value;
        }
    }
}
