/*
 * An always-executable command whose Execute raises BlinkCommandExecuted with empty arguments,
 * ignoring the parameter; ChannelControl turns that event into its routed blink.
 */
using System;
using System.Windows.Input;

namespace lanleLor.EnOcean.Commands
{
    public class BlinkCommand: ICommand
    {
        public void Execute(object parameter)
        {
            if (BlinkCommandExecuted != null)
            {
                BlinkCommandExecuted.Invoke(this, EventArgs.Empty);
            }
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public event EventHandler CanExecuteChanged;

        public event EventHandler BlinkCommandExecuted;
    }
}
