// Stand-in replacement of the third-party Ragnarok library, written from the project's callers.
namespace Ragnarok.Forms.Bindings
{
    // Usings inside the block: the namespace Ragnarok.Forms.Control would otherwise hide the type Control.
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Globalization;
    using System.Reflection;
    using System.Windows.Forms;

    public enum BindingMode
    {
        OneWay,
        TwoWay,
    }

    public interface IValueConverter
    {
        object Convert(object value, Type targetType, object parameter);
        object ConvertBack(object value, Type targetType, object parameter);
    }

    public class BindingPropertyChangedEventArgs : EventArgs
    {
        public BindingPropertyChangedEventArgs(string propertyName, object value)
        {
            PropertyName = propertyName;
            Value = value;
        }

        /// <summary>The source property's name.</summary>
        public string PropertyName { get; private set; }
        /// <summary>The value written to the target.</summary>
        public object Value { get; private set; }
    }

    /// <summary>
    /// Property bindings between an INotifyPropertyChanged source and a Control, ToolStripItem or
    /// any object, updated on the owner's UI thread.
    /// </summary>
    public class BindingsCollection
    {
        private readonly Control owner;
        private readonly List<PropertyBinding> bindings = new List<PropertyBinding>();

        public BindingsCollection(Control owner)
        {
            this.owner = owner;
            owner.Disposed += (_, __) => Clear();
        }

        /// <summary>
        /// mode null: TwoWay when the source property is writable and the target raises
        /// &lt;Property&gt;Changed, else OneWay. Enabled and Visible only show the source's state.
        /// </summary>
        public void Add(object target, string targetPropertyName, object source, string sourcePropertyName,
                        Action<Control, BindingPropertyChangedEventArgs> handler = null, BindingMode? mode = null)
        {
            AddBinding(target, targetPropertyName, source, sourcePropertyName, mode, null, null, handler);
        }

        public void Add(object target, string targetPropertyName, object source, string sourcePropertyName,
                        BindingMode mode, IValueConverter converter = null,
                        Action<Control, BindingPropertyChangedEventArgs> handler = null)
        {
            AddBinding(target, targetPropertyName, source, sourcePropertyName, mode, converter, null, handler);
        }

        /// <summary>
        /// The target gets string.Format(format, source value).
        /// </summary>
        public void Add(object target, string targetPropertyName, object source, string sourcePropertyName,
                        BindingMode mode, string format)
        {
            AddBinding(target, targetPropertyName, source, sourcePropertyName, mode, null, format, null);
        }

        public void Add(object target, string targetPropertyName, object source, string sourcePropertyName,
                        IValueConverter converter, Action<Control, BindingPropertyChangedEventArgs> handler,
                        BindingMode? mode = null)
        {
            AddBinding(target, targetPropertyName, source, sourcePropertyName, mode, converter, null, handler);
        }

        public void Clear()
        {
            foreach (var binding in this.bindings)
            {
                binding.Detach();
            }
            this.bindings.Clear();
        }

        private void AddBinding(object target, string targetPropertyName, object source, string sourcePropertyName,
                                BindingMode? mode, IValueConverter converter, string format,
                                Action<Control, BindingPropertyChangedEventArgs> handler)
        {
            if (target == null) throw new ArgumentNullException(nameof(target));
            if (source == null)
            {
                return;
            }
            var binding = new PropertyBinding
            {
                Owner = this.owner,
                Target = target,
                TargetProperty = GetProperty(target, targetPropertyName),
                Source = source,
                SourceProperty = GetProperty(source, sourcePropertyName),
                Converter = converter,
                Format = format,
                Handler = handler,
            };
            binding.Attach(mode);
            this.bindings.Add(binding);
        }

        // The most derived public instance property of that name (a 'new' property hides its base).
        private static PropertyInfo GetProperty(object obj, string name)
        {
            for (var type = obj.GetType(); type != null; type = type.BaseType)
            {
                var property = type.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                if (property != null)
                {
                    return property;
                }
            }
            throw new ArgumentException(string.Format("{0} has no property '{1}'.", obj.GetType().Name, name));
        }

        /// <summary>
        /// Converts between numeric types, decimal, enums and strings.
        /// </summary>
        internal static object ChangeType(object value, Type type)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            if (value == null)
            {
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            }
            if (type.IsInstanceOfType(value))
            {
                return value;
            }
            if (type == typeof(string))
            {
                return System.Convert.ToString(value, CultureInfo.CurrentCulture);
            }
            if (type.IsEnum)
            {
                return value is string
                    ? Enum.Parse(type, (string)value)
                    : Enum.ToObject(type, System.Convert.ChangeType(value, Enum.GetUnderlyingType(type), CultureInfo.InvariantCulture));
            }
            return System.Convert.ChangeType(value, type, CultureInfo.CurrentCulture);
        }

        private sealed class PropertyBinding
        {
            public Control Owner;
            public object Target;
            public PropertyInfo TargetProperty;
            public object Source;
            public PropertyInfo SourceProperty;
            public IValueConverter Converter;
            public string Format;
            public Action<Control, BindingPropertyChangedEventArgs> Handler;

            private EventInfo targetEvent;
            private Delegate targetHandler;
            private bool attached;
            private bool updating;

            public void Attach(BindingMode? mode)
            {
                var notify = this.Source as INotifyPropertyChanged;
                if (notify != null)
                {
                    notify.PropertyChanged += OnSourceChanged;
                }

                var changed = this.Target.GetType().GetEvent(this.TargetProperty.Name + "Changed");
                var writable = this.SourceProperty.GetSetMethod() != null && this.Format == null;
                var shows = this.TargetProperty.Name == "Enabled" || this.TargetProperty.Name == "Visible";
                var twoWay = mode == BindingMode.TwoWay || (mode == null && writable && changed != null && !shows);
                if (twoWay && changed != null)
                {
                    this.targetEvent = changed;
                    this.targetHandler = Delegate.CreateDelegate(changed.EventHandlerType, this,
                        typeof(PropertyBinding).GetMethod(nameof(OnTargetChanged)));
                    changed.AddEventHandler(this.Target, this.targetHandler);
                }

                this.attached = true;
                UpdateTarget();
            }

            public void Detach()
            {
                this.attached = false;
                var notify = this.Source as INotifyPropertyChanged;
                if (notify != null)
                {
                    notify.PropertyChanged -= OnSourceChanged;
                }
                this.targetEvent?.RemoveEventHandler(this.Target, this.targetHandler);
            }

            private void OnSourceChanged(object sender, PropertyChangedEventArgs e)
            {
                if (!string.IsNullOrEmpty(e.PropertyName) && e.PropertyName != this.SourceProperty.Name)
                {
                    return;
                }

                // Off the UI thread the update is queued; it reads the source's value when it runs.
                var isAsync = FormsUtil.InvokeRequired() || (this.Owner.IsHandleCreated && this.Owner.InvokeRequired);
                this.Owner.UIProcess(() =>
                {
                    if (!this.attached) return;
                    var value = UpdateTarget();
                    this.Handler?.Invoke(this.Target as Control ?? this.Owner,
                        new BindingPropertyChangedEventArgs(this.SourceProperty.Name, value));
                }, isAsync);
            }

            private object UpdateTarget()
            {
                var value = this.SourceProperty.GetValue(this.Source, null);
                var type = this.TargetProperty.PropertyType;
                if (this.Format != null)
                {
                    value = string.Format(this.Format, value);
                }
                else if (this.Converter != null)
                {
                    value = this.Converter.Convert(value, type, null);
                }
                value = ChangeType(value, type);

                this.updating = true;
                try
                {
                    this.TargetProperty.SetValue(this.Target, value, null);
                }
                catch (TargetInvocationException ex) when (ex.InnerException is ArgumentException)
                {
                    // A value that the control rejects (e.g. out of a NumericUpDown's range) is not shown.
                }
                finally
                {
                    this.updating = false;
                }
                return value;
            }

            public void OnTargetChanged(object sender, EventArgs e)
            {
                if (this.updating || !this.attached)
                {
                    return;
                }
                var value = this.TargetProperty.GetValue(this.Target, null);
                var type = this.SourceProperty.PropertyType;
                if (this.Converter != null)
                {
                    value = this.Converter.ConvertBack(value, type, null);
                }
                if (value == null && type.IsValueType && Nullable.GetUnderlyingType(type) == null)
                {
                    return; // e.g. a combo box without a selection
                }
                this.updating = true;
                try
                {
                    this.SourceProperty.SetValue(this.Source, ChangeType(value, type), null);
                }
                finally
                {
                    this.updating = false;
                }
            }
        }
    }
}
