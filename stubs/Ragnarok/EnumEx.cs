// Stand-in replacement of the third-party Ragnarok library, written from the project's callers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Ragnarok.Utility;

namespace Ragnarok
{
    /// <summary>
    /// An enum value together with its label, for lists shown in the UI.
    /// </summary>
    public sealed class EnumWrapper<T>
    {
        public EnumWrapper(T value) { Value = value; }
        public T Value { get; private set; }
        public string Label { get { return EnumEx.GetLabel((Enum)(object)Value); } }
        public override string ToString() { return Label; }
    }

    public static class EnumEx
    {
        /// <summary>
        /// The LabelDescription label of an enum value, or its name when it has none.
        /// </summary>
        public static string GetLabel(this Enum value)
        {
            if (value == null) return null;
            var name = Enum.GetName(value.GetType(), value);
            if (name == null) return value.ToString();
            var field = value.GetType().GetField(name, BindingFlags.Public | BindingFlags.Static);
            var attr = field?.GetCustomAttribute<LabelDescriptionAttribute>();
            return attr?.Label ?? name;
        }

        public static IEnumerable<EnumWrapper<T>> GetWrappedValues<T>()
        {
            return Enum.GetValues(typeof(T)).Cast<T>().Distinct().Select(c => new EnumWrapper<T>(c)).ToList();
        }
    }
}
