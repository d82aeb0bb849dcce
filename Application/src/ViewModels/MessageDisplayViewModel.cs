/*
 * Holds the text and kind of a displayed message plus a Back command. The setters are protected so
 * only derived classes fill them, and each setter raises change notification unconditionally.
 */
using lanleLor.Base.ViewModels;
using System.Windows.Input;

namespace lanleLor.Application.ViewModels
{
    public class MessageDisplayViewModel : ViewModelBase
    {
        private string _message;
        private MessageType _messageType;

        public ICommand Back { get; protected set; }

        public MessageType MessageType
        {
            get => _messageType;
            protected set
            {
                _messageType = value;
                OnPropertyChanged(nameof(MessageType));
            }
        }
        
        public string Message
        {
            get => _message;
            protected set
            {
                _message = value;
                OnPropertyChanged(nameof(Message));
            }
        }
    }
}
