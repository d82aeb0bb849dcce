/*
 * Sends property filters through the Prism event aggregator: a function that narrows a sequence of
 * properties with the caller's predicate. FilterRefreshableProperties publishes it as the event that
 * does not reset the communication, FilterRefreshablePropertiesAndResetQueueImmediately as
 * FilterPropertiesWithPredicateEvent. The communication controller narrows its cyclical reads by it.
 */
using lanleLor.Base.Events;
using lanleLor.Communication.Interfaces;
using Microsoft.Practices.Prism.Events;
using System;
using System.Linq;

namespace lanleLor.Communication.Impl
{
    public class CommunicationFilterService : ICommunicationFilterService
    {
        private readonly IEventAggregator _eventAggregator;

        public CommunicationFilterService(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
        }

        public void FilterRefreshableProperties(Func<Base.DeviceInfoProperty, bool> predicate)
        {
            // Where is lazy, so the predicate runs only when a subscriber enumerates the filtered
            // sequence.
            _eventAggregator.GetEvent<FilterPropertiesWithPredicateEventAndNotResettingCommunication>().Publish(
            source => source.Where(predicate)
            );
        }

        public void FilterRefreshablePropertiesAndResetQueueImmediately(Func<Base.DeviceInfoProperty, bool> predicate)
        {
            _eventAggregator.GetEvent<FilterPropertiesWithPredicateEvent>().Publish(
            source => source.Where(predicate)
            );
        }
    }
}
