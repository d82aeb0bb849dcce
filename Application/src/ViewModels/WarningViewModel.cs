/*
 * Shows warning messages. The base class ties the presenter and event aggregator to
 * ShowWarningEvent and the Warning message type, and this class adds nothing of its own.
 */
using lanleLor.Base;
using lanleLor.Base.Events;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Localization;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;

namespace lanleLor.Application.ViewModels
{
    public class WarningViewModel : MessageDisplayViewModelBase<ShowWarningEvent>
    {
        public WarningViewModel(IUIPresenter presenter, IEventAggregator eventAggregator) 
            : base(presenter, eventAggregator, MessageType.Warning)
        {
        }
    }
}
