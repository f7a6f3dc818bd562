// Stand-in replacement of the third-party Ragnarok library, written from the project's callers.
namespace Ragnarok.Forms.Input
{
    using System;

    public interface ICommand
    {
        event EventHandler CanExecuteChanged;
        bool CanExecute(object parameter = null);
        void Execute(object parameter = null);
    }

    public class ExecutedRelayEventArgs : EventArgs
    {
        public ExecutedRelayEventArgs(ICommand command, object parameter)
        {
            Command = command;
            Parameter = parameter;
        }

        public ICommand Command { get; private set; }
        public object Parameter { get; private set; }
    }

    public class CanExecuteRelayEventArgs : ExecutedRelayEventArgs
    {
        public CanExecuteRelayEventArgs(ICommand command, object parameter)
            : base(command, parameter)
        {
            CanExecute = true;
        }

        public bool CanExecute { get; set; }
    }

    /// <summary>
    /// A command that calls handlers; its CanExecuteChanged is <see cref="CommandManager.RequerySuggested"/>.
    /// </summary>
    public class RelayCommand : ICommand
    {
        private readonly EventHandler<ExecutedRelayEventArgs> execute;
        private readonly EventHandler<CanExecuteRelayEventArgs> canExecute;

        public RelayCommand(EventHandler<ExecutedRelayEventArgs> execute)
            : this(execute, null)
        {
        }

        public RelayCommand(EventHandler<ExecutedRelayEventArgs> execute, EventHandler<CanExecuteRelayEventArgs> canExecute)
        {
            this.execute = execute;
            this.canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter = null)
        {
            if (this.canExecute == null)
            {
                return true;
            }
            var e = new CanExecuteRelayEventArgs(this, parameter);
            this.canExecute(this, e);
            return e.CanExecute;
        }

        public void Execute(object parameter = null)
        {
            this.execute?.Invoke(this, new ExecutedRelayEventArgs(this, parameter));
        }
    }
}
