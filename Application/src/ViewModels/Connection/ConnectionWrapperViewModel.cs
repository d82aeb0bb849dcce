/*
 * Holds the connection controller and the channel list shown for the current connection. The live
 * and the simulation channel-list events both write the same property, so whichever was published
 * last wins. A null publish, as sent after every disconnect, empties it.
 */
using System;
using Microsoft.Practices.Prism.Events;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Base.ViewModels;
using lanleLor.Base.Events;


namespace lanleLor.Application.ViewModels.Connection
{
    public class ConnectionWrapperViewModel : ViewModelBase
    {

        private ChannelsListViewModel _channelsListViewModel;

        public ConnectionWrapperViewModel(IConnectionController connectionController, IEventAggregator eventAggregator)
        {
            eventAggregator.GetEvent<ChannelsListViewModelChangedEvent>()
               .Subscribe(vm => ChannelsListViewModel = vm);
            eventAggregator.GetEvent<SimulationChannelsListViewModelChangedEvent>()
               .Subscribe(vm => ChannelsListViewModel = vm);
            ConnectionController = connectionController;
        }

        public ChannelsListViewModel ChannelsListViewModel
        {
            get { return _channelsListViewModel; }
            set
            {
                _channelsListViewModel = value;
                OnPropertyChanged("ChannelsListViewModel");
            }
        }

        public IConnectionController ConnectionController { get; set; }
    }
}
