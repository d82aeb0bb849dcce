/*
 * Shows connection errors by handing the ShowErrorEvent type and the Error message kind to the
 * shared message-display base.
 */
using lanleLor.Base.Events;
using lanleLor.Base.Interfaces;
using Microsoft.Practices.Prism.Events;

namespace lanleLor.Application.ViewModels
{
    public class ConnectionErrorViewModel : MessageDisplayViewModelBase<ShowErrorEvent>
    {
        public ConnectionErrorViewModel(IUIPresenter presenter, IEventAggregator eventAggregator)
            : base(presenter, eventAggregator, MessageType.Error)
        {
        }
    }
}
