/*
 * Header view model for a connection tab. It subscribes to ChannelsListViewModelChangedEvent and
 * stores each published view model in the inherited ChannelsList, so the header follows whichever
 * list was published last. The IsConnected setter raises change notification on every assignment,
 * even when the value is unchanged.
 */
using System;
using lanleLor.Base.Events;
using lanleLor.Base.Interfaces;
using lanleLor.Base.ViewModels;
using Microsoft.Practices.Prism.Events;

namespace lanleLor.Application.ViewModels
{
    public class FalconTabHeaderViewModel : TabHeaderViewModelBase
    {
        private bool _isConnected;

        public bool IsConnected
        {
            get => _isConnected;
            private set
            {
                _isConnected = value;
                OnPropertyChanged(nameof(IsConnected));
            }
        }

        public FalconTabHeaderViewModel(IEventAggregator eventAggregator, IConnectionController connectionController)
        {
            eventAggregator.GetEvent<ChannelsListViewModelChangedEvent>()
                .Subscribe(vm =>
                {
                    ChannelsList = vm;
                });
        }
    }
}
