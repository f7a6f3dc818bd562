// Stand-in replacement of the third-party Ragnarok library, written from the project's callers.
// Stand-in of the OpenGL renderer that draws plainly with GDI+: effects draw nothing and end at once.
namespace Ragnarok.Extra.Effect
{
    using System;
    using System.Collections.Generic;
    using Ragnarok.Forms;

    /// <summary>Marks a property of an effect parameter object as an effect argument.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class EffectArgumentAttribute : Attribute
    {
        public EffectArgumentAttribute(string defaultValue)
        {
            DefaultValue = defaultValue;
        }

        public EffectArgumentAttribute(double defaultValue)
        {
            DefaultValue = defaultValue;
        }

        public object DefaultValue { get; private set; }
    }

    public class EffectObject
    {
        public EffectObject()
        {
            Arguments = new Dictionary<string, object>();
        }

        public string Name { get; set; }
        public IDictionary<string, object> Arguments { get; private set; }
        public bool IsTerminated { get; private set; }

        /// <summary>Raised on the UI thread after <see cref="Start"/>.</summary>
        public event EventHandler Terminated;

        /// <summary>Draws nothing: marks the effect terminated and raises Terminated asynchronously.</summary>
        public void Start()
        {
            if (IsTerminated)
            {
                return;
            }
            IsTerminated = true;
            FormsUtil.UIProcess(() => Terminated?.Invoke(this, EventArgs.Empty), true);
        }
    }

    public static class EffectLoader
    {
        /// <summary>An effect whose arguments are param's [EffectArgument] properties (null values give the default).</summary>
        public static EffectObject Load(string name, object param)
        {
            var effect = new EffectObject { Name = name };
            if (param == null)
            {
                return effect;
            }
            foreach (var property in param.GetType().GetProperties())
            {
                var attr = (EffectArgumentAttribute)Attribute.GetCustomAttribute(property, typeof(EffectArgumentAttribute));
                if (attr != null && property.GetIndexParameters().Length == 0)
                {
                    effect.Arguments[property.Name] = property.GetValue(param, null) ?? attr.DefaultValue;
                }
            }
            return effect;
        }
    }
}
