/*
 * Holds a fixed error message for a dialog shown after a lost connection, with a single OK button
 * and cancelling disabled. All values are set once in the constructor and never change afterwards.
 */
using System;
using System.ComponentModel;
using System.Windows;
using lanleLor.Base.Interfaces;
using lanleLor.Base.ViewModels;

namespace lanleLor.Application.ViewModels.Connection
{
    /// <summary>
    /// This class represents the view model of given message for user. Currently OK button
    /// is displayed and the user is not able to cancel the operation.
    /// </summary>
    public class DisconnectionDueToErrorViewModel : ICancellableViewModel, INotifyPropertyChanged
    {
        public ICanCancelController CanCancelController { get; set; }

        /// <summary>
        /// This does nothing, because CanCancel always returns false.
        /// </summary>
        public void Cancel()
        {
        }

        /// <summary>
        /// This method returns false.
        /// </summary>
        /// <returns>Always return false to disable cancelling.</returns>
        public bool CanCancel()
        {
            return false;
        }

        public ViewModelBase AdditionalButtons { get; }
        public string CancelButtonCaption { get; }
        /// <summary>
        /// This is never assigned, so it keeps the default Visible and the button captioned OK is
        /// shown.
        /// </summary>
        public Visibility CancelButtonVisibility { get; }
        public string Message { get; }
        /// <summary>
        /// The empty handler means invoking it never needs a null check.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = (a,b)=>{ };

        public DisconnectionDueToErrorViewModel(String message)
        {
            this.CancelButtonCaption = "OK";
            this.Message = message;
        }
    }
}
