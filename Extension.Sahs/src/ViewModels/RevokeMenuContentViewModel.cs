/*
 * Backs the revoke menu with a single command. The command asks the user to confirm discarding
 * changes and, on confirmation, revokes the session and announces the revocation.
 */
using System.Windows;
using System.Windows.Input;
using Extension.Elvotix.Communication.Services.Interfaces;
using Extension.Elvotix.Localization;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using Extension.Elvotix.Communication.Services.Events;
using Microsoft.Practices.Prism.Events;

namespace Extension.Elvotix.ViewModels
{
    public class RevokeMenuContentViewModel
    {
        private readonly ISahParameterServices _parameterServices;
        private readonly IMessageBoxService _messageBoxService;
        private readonly IEventAggregator _eventAggregator;
        public ICommand RevokeCommand { get; }

        public RevokeMenuContentViewModel(ISahParameterServices parameterServices, IMessageBoxService messageBoxService, IEventAggregator eventAggregator)
        {
            RevokeCommand = new DelegateBasedCommand(Revoke);
            _parameterServices = parameterServices;
            _messageBoxService = messageBoxService;
            _eventAggregator = eventAggregator;
        }
        
        /// <summary>
        /// No is the default result, and only an explicit Yes continues.
        /// </summary>
        private void Revoke()
        {
            // The question text comes from this extension's strings and the title from the base
            // library's strings.
            var result = _messageBoxService.Show(LocalizableStrings.Messages["RevokeChangesQuestion"].ToString(),
                lanleLor.Base.Localization.LocalizableStrings.Instance.GetString("DisconnectionString"),
                MessageBoxButton.YesNo,
                MessageBoxImage.Question, MessageBoxResult.No);

            if (result == MessageBoxResult.Yes)
            {
                // The session is revoked before RevokeEvent is published with true, so subscribers
                // are notified only after RevokeSession has returned.
                _parameterServices.RevokeSession();
                _eventAggregator.GetEvent<RevokeEvent>().Publish(true);
            }
        }
    }
}
