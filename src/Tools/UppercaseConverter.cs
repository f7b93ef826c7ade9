/*
 * Converts any value to its upper-case text, and passes null through unchanged.
 */
using System;
using System.Globalization;
using Microsoft.Maui.Controls;

namespace minotec.Tools
{
    public class UppercaseConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null) return null;
            
            // ToUpper without arguments uses the current thread culture, not the culture argument
            // passed to the converter.
            return value.ToString().ToUpper();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
