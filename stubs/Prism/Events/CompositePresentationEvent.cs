// Stand-in for Prism 4 (Microsoft.Practices.Prism.Events), which is not served.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.Practices.Prism.Events
{
    /* An event with a payload: Publish calls every live subscriber whose filter accepts the payload,
     * on the thread each asked for. Subscribers not kept alive are held weakly and drop out once collected. */
    public class CompositePresentationEvent<TPayload> : EventBase
    {
        private readonly List<Subscription> _subscriptions = new List<Subscription>();

        public SubscriptionToken Subscribe(Action<TPayload> action)
        {
            return Subscribe(action, ThreadOption.PublisherThread);
        }

        public SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption)
        {
            return Subscribe(action, threadOption, false);
        }

        public SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption, bool keepSubscriberReferenceAlive)
        {
            return Subscribe(action, threadOption, keepSubscriberReferenceAlive, null);
        }

        public SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption, bool keepSubscriberReferenceAlive, Predicate<TPayload> filter)
        {
            if (action == null)
                throw new ArgumentNullException(nameof(action));

            var subscription = new Subscription
            {
                Token = new SubscriptionToken(),
                Action = new DelegateReference(action, keepSubscriberReferenceAlive),
                Filter = filter == null ? null : new DelegateReference(filter, keepSubscriberReferenceAlive),
                ThreadOption = threadOption
            };
            lock (_subscriptions)
            {
                _subscriptions.Add(subscription);
            }
            return subscription.Token;
        }

        public void Unsubscribe(SubscriptionToken token)
        {
            lock (_subscriptions)
            {
                _subscriptions.RemoveAll(s => s.Token == token);
            }
        }

        public void Unsubscribe(Action<TPayload> subscriber)
        {
            lock (_subscriptions)
            {
                Subscription subscription = _subscriptions.FirstOrDefault(s => s.Action.Refers(subscriber));
                if (subscription != null)
                    _subscriptions.Remove(subscription);
            }
        }

        public void Publish(TPayload payload)
        {
            var calls = new List<KeyValuePair<Subscription, Action<TPayload>>>();
            lock (_subscriptions)
            {
                // Subscriptions are collected back to front, and inserting each at the front calls
                // them in subscription order, unlike Prism, which calls the newest subscriber
                // first.
                for (int i = _subscriptions.Count - 1; i >= 0; i--)
                {
                    Subscription subscription = _subscriptions[i];
                    var action = (Action<TPayload>)subscription.Action.Target;
                    Delegate filter = subscription.Filter?.Target;
                    if (action == null || (subscription.Filter != null && filter == null))
                        _subscriptions.RemoveAt(i);
                    else
                        calls.Insert(0, new KeyValuePair<Subscription, Action<TPayload>>(subscription, action));
                }
            }

            foreach (KeyValuePair<Subscription, Action<TPayload>> call in calls)
            {
                var filter = (Predicate<TPayload>)call.Key.Filter?.Target;
                if (filter != null && !filter(payload))
                    continue;
                Action<TPayload> action = call.Value;
                Invoke(call.Key.ThreadOption, () => action(payload));
            }
        }

        private class Subscription
        {
            public SubscriptionToken Token;
            public DelegateReference Action;
            public DelegateReference Filter;
            public ThreadOption ThreadOption;
        }
    }
}
