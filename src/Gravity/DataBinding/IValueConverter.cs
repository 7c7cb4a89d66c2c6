using System;

namespace Gravity.DataBinding
{
    /// <summary>
    /// Converts a source value for its target (e.g. an icon name to a Sprite) and back.
    /// </summary>
    public interface IValueConverter
    {
        object Convert(object value, Type targetType);
        object ConvertBack(object value, Type targetType);
    }

    /// <summary>
    /// Marks a converter class. With autoRegister true the ValueConverterProvider creates the converter
    /// itself (it needs a constructor without arguments) the first time its class name is asked for;
    /// with false the converter registers itself (as a component does in Awake).
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public class ValueConversionAttribute : Attribute
    {
        public bool AutoRegister { get; private set; }

        public ValueConversionAttribute(bool autoRegister)
        {
            AutoRegister = autoRegister;
        }
    }
}
