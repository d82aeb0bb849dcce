/*
 * WPF commands backed by delegates, whose availability is a single settable flag rather than a
 * predicate. Setting CanExecuteFlag always raises CanExecuteChanged, even when the value is
 * unchanged. CanExecute ignores its parameter unless a subclass overrides it. The generic variant
 * converts the command parameter to T before it invokes its action.
 */
using lanleLor.Utils;
using System;
using System.Windows.Input;

namespace lanleLor.Base
{
    public abstract class DelegateBasedCommandBase : ICommand, IBlockableCommand
    {
        protected bool _canExecute = true;

        public bool CanExecuteFlag
        {
            get => _canExecute;

            set
            {
                _canExecute = value;
                OnCanExecuteChanged();
            }
        }

        public abstract void Execute(object parameter);

        protected void OnCanExecuteChanged()
        {
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }

        public virtual bool CanExecute(object parameter) => CanExecuteFlag;

        public event EventHandler CanExecuteChanged;
    }

    public class DelegateBasedCommand : DelegateBasedCommandBase
    {
        private readonly Action _commandLogic;

        public DelegateBasedCommand(Action commandLogic)
        {
            _commandLogic = commandLogic;
        }

        public override void Execute(object parameter)
        {
            _commandLogic();
        }
    }

    public class DelegateBasedCommand<T> : DelegateBasedCommandBase
    {
        private readonly Action<T> _commandLogic;

        public DelegateBasedCommand(Action<T> commandLogic)
        {
            _commandLogic = commandLogic;
        }

        public override void Execute(object parameter)
        {
            // Convert.ChangeType needs the parameter to be IConvertible or already a T; for
            // example, the string "5" becomes 5 when T is int.
            _commandLogic((T)Convert.ChangeType(parameter, typeof(T)));
        }
    }
}
