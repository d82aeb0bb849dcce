/*
 * Adds a boost command to the done-button view model, so a dialog can offer a boost action next to
 * done.
 */
using System;
using System.Windows;
using System.Windows.Input;
using lanleLor.Base.Localization;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism;

namespace lanleLor.Base.ViewModels
{
    public class BoostAndDoneButtonViewModel : DoneButtonViewModel
    {
        private Visibility _boostVisibility;
        public ICommand BoostCommand { get; }
        public Visibility BoostVisibility
        {
            get { return _boostVisibility; }
            set
            {
                _boostVisibility = value;
                OnPropertyChanged(nameof(BoostVisibility));
            }
        }

        public BoostAndDoneButtonViewModel(Action doneAction, Action boostAction) : base(doneAction)
        {
            // Sets the inherited Visibility, so the whole view model starts collapsed until a
            // caller shows it.
            Visibility  = Visibility.Collapsed;
            // Clears CanExecuteFlag before invoking boostAction, and nothing in this class sets it
            // back. A null boostAction is skipped.
            BoostCommand = new DelegateBasedCommand (() =>{ 
            ((DelegateBasedCommand)BoostCommand).CanExecuteFlag = false;
             boostAction?.Invoke();
            });
        }
    }
}
