/*
 * Information page that shows ShowInfoEvent messages as MessageType.Information, which the base
 * maps to the information panel.
 */
using lanleLor.Base.Events;
using lanleLor.Base.Interfaces;
using Microsoft.Practices.Prism.Events;

namespace lanleLor.Application.ViewModels
{
    public class InformationViewModel : MessageDisplayViewModelBase<ShowInfoEvent>
    {
        public InformationViewModel(IUIPresenter presenter, IEventAggregator eventAggregator)
            : base(presenter, eventAggregator, MessageType.Information)
        {
        }
    }
}
