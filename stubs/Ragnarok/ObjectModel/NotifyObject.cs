// Stand-in replacement of the third-party Ragnarok library, written from the project's callers.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using Ragnarok.Utility;

namespace Ragnarok.ObjectModel
{
    /// <summary>
    /// The marked property changes when property Name of this object, or of a model of type
    /// DependType registered with AddDependModel, changes.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
    public sealed class DependOnPropertyAttribute : Attribute
    {
        public DependOnPropertyAttribute(string name)
            : this(null, name)
        {
        }

        public DependOnPropertyAttribute(Type dependType, string name)
        {
            DependType = dependType;
            Name = name;
        }

        public Type DependType { get; private set; }
        public string Name { get; private set; }
    }

    /// <summary>
    /// Property store by name that raises PropertyChanged, with dependent properties and lazy
    /// (collected) notices.
    /// </summary>
    [DataContract]
    public class NotifyObject : INotifyPropertyChanged
    {
        private static readonly Dictionary<Type, List<Tuple<PropertyInfo, DependOnPropertyAttribute>>> dependCache =
            new Dictionary<Type, List<Tuple<PropertyInfo, DependOnPropertyAttribute>>>();
        private object storeLock = new object();
        private Dictionary<string, object> values = new Dictionary<string, object>();
        private Dictionary<string, PropertyChangedEventHandler> handlers =
            new Dictionary<string, PropertyChangedEventHandler>();
        private List<string> lazyNames = new List<string>();
        private int lazyCount;

        /// <summary>
        /// A data contract derived class is made without a constructor: the store is made here.
        /// </summary>
        [OnDeserializing]
        private void OnDeserializing(StreamingContext context)
        {
            storeLock = new object();
            values = new Dictionary<string, object>();
            handlers = new Dictionary<string, PropertyChangedEventHandler>();
            lazyNames = new List<string>();
            SyncRoot = new object();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// An object to lock on for this object's own synchronization.
        /// </summary>
        public object SyncRoot { get; private set; } = new object();

        public T GetValue<T>([CallerMemberName] string propertyName = null)
        {
            lock (storeLock)
            {
                object value;
                return values.TryGetValue(propertyName, out value) && value is T ? (T)value : default(T);
            }
        }

        public void SetValue<T>(string propertyName, T value)
        {
            lock (storeLock)
            {
                object old;
                var changed = !Equals(values.TryGetValue(propertyName, out old) ? old : default(T), value);
                values[propertyName] = value;
                if (!changed)
                    return;
            }
            RaisePropertyChanged(propertyName);
        }

        /// <summary>
        /// Sets the calling property. (The last parameter only lets SetValue("Name", "text") pick the
        /// form above.)
        /// </summary>
        protected void SetValue<T>(T value, [CallerMemberName] string propertyName = null, bool unused = false)
        {
            SetValue(propertyName, value);
        }

        /// <summary>
        /// While held (nestable), notices are collected and raised once each when the outermost is
        /// disposed.
        /// </summary>
        public IDisposable LazyLock()
        {
            lock (storeLock)
                ++lazyCount;
            return new ActionOnDispose(() =>
            {
                string[] names;
                lock (storeLock)
                {
                    if (--lazyCount > 0)
                        return;
                    names = lazyNames.ToArray();
                    lazyNames.Clear();
                }
                foreach (var name in names)
                    Notify(name);
            });
        }

        /// <summary>
        /// Raises the notice for the property and for the properties that depend on it.
        /// </summary>
        public void RaisePropertyChanged(string propertyName)
        {
            var names = new List<string> { propertyName };
            for (var i = 0; i < names.Count; ++i)
            {
                foreach (var item in GetDepends(GetType()))
                {
                    if (item.Item2.DependType == null && item.Item2.Name == names[i] && !names.Contains(item.Item1.Name))
                        names.Add(item.Item1.Name);
                }
            }

            lock (storeLock)
            {
                if (lazyCount > 0)
                {
                    lazyNames.AddRange(names.Where(n => !lazyNames.Contains(n)));
                    return;
                }
            }
            foreach (var name in names)
                Notify(name);
        }

        /// <summary>
        /// Raises a notice for every public property of target (usually this).
        /// </summary>
        public void RaiseAllPropertyChanged(object target)
        {
            if (target == null)
                return;
            using (LazyLock())
            {
                foreach (var property in target.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public))
                    RaisePropertyChanged(property.Name);
            }
        }

        public void AddPropertyChangedHandler(string propertyName, PropertyChangedEventHandler handler)
        {
            lock (storeLock)
            {
                PropertyChangedEventHandler current;
                handlers.TryGetValue(propertyName, out current);
                handlers[propertyName] = current + handler;
            }
        }

        public void RemovePropertyChangedHandler(string propertyName, PropertyChangedEventHandler handler)
        {
            lock (storeLock)
            {
                PropertyChangedEventHandler current;
                if (handlers.TryGetValue(propertyName, out current))
                    handlers[propertyName] = current - handler;
            }
        }

        /// <summary>
        /// When model changes property P, the properties of this object marked
        /// [DependOnProperty(typeof(ModelType), "P")] with model a ModelType change too.
        /// </summary>
        public void AddDependModel(object model)
        {
            var notify = model as INotifyPropertyChanged;
            if (notify == null)
                return;

            notify.PropertyChanged += (sender, e) =>
            {
                using (LazyLock())
                {
                    foreach (var item in GetDepends(GetType()))
                    {
                        if (item.Item2.DependType != null && item.Item2.Name == e.PropertyName &&
                            item.Item2.DependType.IsInstanceOfType(model))
                            RaisePropertyChanged(item.Item1.Name);
                    }
                }
            };
        }

        private void Notify(string name)
        {
            PropertyChangedEventHandler handler;
            lock (storeLock)
                handlers.TryGetValue(name, out handler);

            var e = new PropertyChangedEventArgs(name);
            foreach (var h in new[] { PropertyChanged, handler }.Where(h => h != null).SelectMany(h => h.GetInvocationList()))
            {
                try
                {
                    ((PropertyChangedEventHandler)h)(this, e);
                }
                catch (Exception ex)
                {
                    // A handler's exception is logged and the other handlers still run.
                    Util.ThrowIfFatal(ex);
                    Log.ErrorException(ex, "{0}: a PropertyChanged handler threw an exception.", name);
                }
            }
        }

        private static List<Tuple<PropertyInfo, DependOnPropertyAttribute>> GetDepends(Type type)
        {
            lock (dependCache)
            {
                List<Tuple<PropertyInfo, DependOnPropertyAttribute>> list;
                if (!dependCache.TryGetValue(type, out list))
                {
                    list = type.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                        .SelectMany(p => p.GetCustomAttributes<DependOnPropertyAttribute>(true)
                            .Select(a => Tuple.Create(p, a)))
                        .ToList();
                    dependCache[type] = list;
                }
                return list;
            }
        }
    }
}
