/*
 * Holds the visibility of an extra button and raises a change notification only when the value
 * really changes. Each call to Add runs the action given at construction.
 */
namespace lanleLor.SBus.ViewModels
{
    using System;
    using System.Windows;

    using lanleLor.Base.ViewModels;

    public class SBusAdditionalButtonsViewModel : ViewModelBase
    {
        private readonly Action _action;

        private Visibility _visibility;

        public Visibility ButtonVisibility
        {
            get
            {
                return this._visibility;
            }

            set
            {
                if (this._visibility == value)
                {
                    return;
                }

                this._visibility = value;
                OnPropertyChanged(nameof(this.ButtonVisibility));
            }
        }

        public SBusAdditionalButtonsViewModel(Action action)
        {
            this._action = action;
        }

        public void Add()
        {
            // Runs the constructor's action; a null action throws here.
            this._action.Invoke();
        }
    }
}
