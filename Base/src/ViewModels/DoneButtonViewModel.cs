/*
 * Exposes one command that runs the action passed to the constructor, for a done button.
 */
using System;
using System.Windows.Input;
using lanleLor.Base.ViewModels;

namespace lanleLor.Base.ViewModels
{
    public class DoneButtonViewModel : ViewModelBase
    {
        public ICommand DoneCommand { get; }

        public DoneButtonViewModel(Action doneAction)
        {
            DoneCommand = new DelegateBasedCommand(doneAction);
        }
    }
}
