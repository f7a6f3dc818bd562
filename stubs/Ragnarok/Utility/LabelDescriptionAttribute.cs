// Stand-in replacement of the third-party Ragnarok library, written from the project's callers.
using System;

namespace Ragnarok.Utility
{
    /// <summary>
    /// Gives an enum value (or other member) a label to show to the user.
    /// </summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = false)]
    public sealed class LabelDescriptionAttribute : Attribute
    {
        public string Label { get; set; }
        public string Description { get; set; }
    }
}
