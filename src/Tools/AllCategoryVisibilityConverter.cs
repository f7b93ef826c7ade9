/*
 * Converts a category string to true only when it equals "Service Type (All)", ignoring case. Any
 * other value, or one that is not a string, gives false.
 */
using System;
using System.Globalization;
using Microsoft.Maui.Controls;

namespace minotec.Tools
{
    public class AllCategoryVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is string category)
            {
                return category.Equals("Service Type (All)", StringComparison.OrdinalIgnoreCase);
            }
            return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
