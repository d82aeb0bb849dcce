/*
 * Base for message pages tied to one event type with a string payload. Constructing a subclass
 * subscribes to T on the UI thread. Each publication stores the text and asks the presenter to
 * show the panel that matches the MessageType fixed at construction. Back asks the presenter to go
 * back. The IViewModelState hooks do nothing, and BackAction always returns true.
 */
using System;
using lanleLor.Base.Interfaces;
using Microsoft.Practices.Prism.Events;
using lanleLor.Base;

namespace lanleLor.Application.ViewModels
{
    public abstract class MessageDisplayViewModelBase<T> : MessageDisplayViewModel, IViewModelState where T : CompositePresentationEvent<string>, new()
    {
        protected readonly IUIPresenter Presenter;

        protected MessageDisplayViewModelBase(IUIPresenter presenter, IEventAggregator eventAggregator, MessageType messageType)
        {
            // Creating the command before Presenter is assigned works because InternalBack reads
            // Presenter only when the command executes.
            InitializeCommands();
            Presenter = presenter;
            MessageType = messageType;

            eventAggregator.GetEvent<T>()
                .Subscribe(OnShowEvent, ThreadOption.UIThread);
        }

        public void InputAction(PanelStates panelStates)
        {

        }

        public void OutputAction()
        {

        }

        public bool BackAction(object args)
        {
            return true;
        }

        private void InitializeCommands()
        {
            Back = new DelegateBasedCommand(InternalBack);
        }

        private void InternalBack()
        {
            Presenter.Back(null);
        }

        private void OnShowEvent(string message)
        {
            Message = message;

            PanelStates panelStates = PanelStates.MessageView;

            // Error and any unlisted type both map to MessageView, while Information and Warning
            // get their own panels.
            switch (MessageType)
            {
                case MessageType.Information:
                    panelStates = PanelStates.InformationView;
                    break;
                case MessageType.Warning:
                    panelStates = PanelStates.WarningView;
                    break;
                case MessageType.Error:
                    panelStates = PanelStates.MessageView;
                    break;
                default:
                    break;
            }
            Presenter.Show(panelStates);
        }
    }
}
