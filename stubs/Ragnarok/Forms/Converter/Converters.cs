// Stand-in replacement of the third-party Ragnarok library, written from the project's callers.
namespace Ragnarok.Forms.Converter
{
    using System;
    using System.Globalization;
    using Ragnarok.Forms.Bindings;

    /// <summary>
    /// A numeric value of the given type ⇄ decimal (NumericUpDown.Value).
    /// </summary>
    public class ValueToDecimalConverter : IValueConverter
    {
        private readonly Type valueType;

        public ValueToDecimalConverter(Type valueType)
        {
            this.valueType = valueType;
        }

        public object Convert(object value, Type targetType, object parameter)
        {
            return System.Convert.ToDecimal(value, CultureInfo.InvariantCulture);
        }

        public object ConvertBack(object value, Type targetType, object parameter)
        {
            return System.Convert.ChangeType(value, this.valueType, CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// Negates a bool both ways.
    /// </summary>
    public class NegValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter)
        {
            return !(bool)value;
        }

        public object ConvertBack(object value, Type targetType, object parameter)
        {
            return !(bool)value;
        }
    }
}
