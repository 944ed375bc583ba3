/*
 * Keeps a list of actions for each event type so that publishers can find who handles an event.
 * Subscribe files an action under its generic type argument, and GetEventSubscribers looks up the
 * event's runtime type and returns a copy of the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LorbeRel.Core.Interfaces.MessageQueue;
using LorbeRel.Core.Models.MessageQueue;
using LorbeRel.Core.Models.Notifications;

namespace LorbeRel.Application.Core.Services.MessageQueue
{
    public class MessageSubscriptionPublishCenter : IMessageSubscriptionCenter
    {
        /// <summary>
        /// Static, so all instances share this one lock even though each instance has its own
        /// dictionary.
        /// </summary>
        private static readonly object SubscriptionsLock = new object();

        private readonly Dictionary<Type, List<ActionToExecuteObject>> _subscriptions;

        public MessageSubscriptionPublishCenter()
        {
            _subscriptions = new Dictionary<Type, List<ActionToExecuteObject>>();
        }

        public void Subscribe<TEventBase>(ActionToExecuteObject action) where TEventBase : Event
        {
            if (action is null)
            {
                throw new ArgumentNullException(nameof(action));
            }

            lock (SubscriptionsLock)
            {
                if (!_subscriptions.ContainsKey(typeof(TEventBase)))
                {
                    _subscriptions.Add(typeof(TEventBase), new List<ActionToExecuteObject>());
                }

                // Nothing checks for duplicates, so subscribing the same action twice returns it
                // twice.
                _subscriptions[typeof(TEventBase)].Add(action);
            }
        }

        public List<ActionToExecuteObject> GetEventSubscribers<TEventBase>(TEventBase eventItem) where TEventBase : Event
        {
            if (eventItem is null)
            {
                throw new ArgumentNullException(nameof(eventItem));
            }

            var result = new List<ActionToExecuteObject>();
            lock (SubscriptionsLock)
            {
                // The lookup uses the exact runtime type, so an action subscribed with
                // Subscribe<Event> is not returned for an instance of a type derived from Event.
                if (_subscriptions.ContainsKey(eventItem.GetType()))
                {
                    // A copy is returned so callers can iterate it outside the lock while others
                    // subscribe.
                    result = _subscriptions[eventItem.GetType()].ToList();
                }
            }

            return result;
        }
    }
}
