// Stand-in replacement of the third-party Ragnarok library, written from the project's callers.
namespace Ragnarok.Forms.Input
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Reflection;
    using System.Windows.Forms;

    /// <summary>
    /// Binds commands to menu items and controls; their Enabled follows CanExecute, asked again
    /// on <see cref="InvalidateRequerySuggested"/> and whenever the UI thread goes idle.
    /// </summary>
    public static class CommandManager
    {
        private static bool isIdleHooked;

        public static event EventHandler RequerySuggested;

        /// <summary>
        /// Raises <see cref="RequerySuggested"/> (marshalled to the UI thread when called off it).
        /// </summary>
        public static void InvalidateRequerySuggested()
        {
            Action raise = () => RequerySuggested?.Invoke(null, EventArgs.Empty);
            if (FormsUtil.InvokeRequired())
            {
                FormsUtil.UIProcess(raise, true);
            }
            else
            {
                raise();
            }
        }

        public static void AddCommandBinding(ToolStripItem item, ICommand command, object parameter)
        {
            item.Click += (_, __) => CommandUtil.ExecuteCommand(command, parameter);
            Requery(item, () => item.Enabled = command.CanExecute(parameter));
        }

        /// <summary>
        /// Binds a ToolStripItem or a Control (its Click runs the command).
        /// </summary>
        public static void AddCommandBinding(object target, ICommand command)
        {
            var item = target as ToolStripItem;
            var control = target as Control;
            if (item != null)
            {
                AddCommandBinding(item, command, null);
            }
            else if (control != null)
            {
                control.Click += (_, __) => CommandUtil.ExecuteCommand(command);
                Requery(control, () => control.Enabled = command.CanExecute(null));
            }
            else
            {
                throw new ArgumentException("A command binds only to a ToolStripItem or a Control.", nameof(target));
            }
        }

        // Runs update now and on every RequerySuggested until the component is disposed; the
        // first binding (made on the UI thread) hooks that thread's idle.
        private static void Requery(Component component, Action update)
        {
            if (!isIdleHooked)
            {
                isIdleHooked = true;
                Application.Idle += (_, __) => RequerySuggested?.Invoke(null, EventArgs.Empty);
            }
            EventHandler handler = (_, __) => update();
            RequerySuggested += handler;
            component.Disposed += (_, __) => RequerySuggested -= handler;
            update();
        }
    }

    public static class CommandUtil
    {
        public static void BindMenuCommand(Type type, IEnumerable<ToolStripItem> items, object parameter)
        {
            BindMenuCommand(new[] { type }, items, parameter);
        }

        /// <summary>
        /// Binds every item (and drop-down item) whose Tag names a public static ICommand of the types.
        /// </summary>
        public static void BindMenuCommand(Type[] types, IEnumerable<ToolStripItem> items, object parameter)
        {
            foreach (var item in items)
            {
                var name = item.Tag as string;
                if (!string.IsNullOrEmpty(name))
                {
                    var command = types.Select(t => FindCommand(t, name)).FirstOrDefault(c => c != null);
                    if (command == null)
                    {
                        throw new InvalidOperationException(string.Format("Command '{0}' was not found.", name));
                    }
                    CommandManager.AddCommandBinding(item, command, parameter);
                }

                var dropDown = item as ToolStripDropDownItem;
                if (dropDown != null)
                {
                    BindMenuCommand(types, dropDown.DropDownItems.OfType<ToolStripItem>(), parameter);
                }
            }
        }

        private static ICommand FindCommand(Type type, string name)
        {
            const BindingFlags flags = BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy;
            var field = type.GetField(name, flags);
            if (field != null)
            {
                return field.GetValue(null) as ICommand;
            }
            var property = type.GetProperty(name, flags);
            return property?.GetValue(null, null) as ICommand;
        }

        /// <summary>
        /// Runs the command only when it can execute.
        /// </summary>
        public static void ExecuteCommand(ICommand command, object parameter = null)
        {
            if (command != null && command.CanExecute(parameter))
            {
                command.Execute(parameter);
            }
        }
    }
}
