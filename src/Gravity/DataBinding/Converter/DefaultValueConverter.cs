using System;

namespace Gravity.DataBinding.Converter
{
    /// <summary>
    /// The conversion a Binding applies when it has no converter of its own: the source value as the
    /// target's type (numbers between each other, enums, text).
    /// </summary>
    [ValueConversion(true)]
    public class DefaultValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType)
        {
            return PropertyPath.ConvertTo(value, targetType);
        }

        public object ConvertBack(object value, Type targetType)
        {
            return PropertyPath.ConvertTo(value, targetType);
        }
    }
}
