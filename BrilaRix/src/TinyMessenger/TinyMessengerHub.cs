// Stands in for TinyMessenger's hub and subscription token, which the copy in this folder lacks
// (it holds the interfaces only): a hub that delivers a published message to the subscriptions
// of its type.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace TinyMessenger
{
    /// <summary>
    /// Identifies one subscription; Unsubscribe matches tokens by reference, so the caller must
    /// keep this instance to remove its subscription.
    /// </summary>
    public sealed class TinyMessageSubscriptionToken : IDisposable
    {
        /// <summary>
        /// Held weakly so that an outstanding token does not keep the hub alive.
        /// </summary>
        private readonly WeakReference hub;
        public TinyMessageSubscriptionToken(ITinyMessengerHub hub)
        {
            this.hub = new WeakReference(hub);
        }

        /// <summary>
        /// Unsubscribes from the hub that made the token; if that hub has been collected, nothing
        /// happens. Disposing twice does no harm, because the second removal finds nothing.
        /// </summary>
        public void Dispose()
        {
            var target = hub.Target as TinyMessengerHub;
            if (target != null)
                target.Unsubscribe(this);
        }
    }

    public sealed class TinyMessengerHub : ITinyMessengerHub
    {
        /// <summary>
        /// One entry of the hub: the subscribed message type, plus the filter and handler wrapped
        /// to take any ITinyMessage by casting it to that type.
        /// </summary>
        private sealed class Subscription
        {
            public TinyMessageSubscriptionToken Token;
            public Type MessageType;
            public Func<ITinyMessage, bool> Filter;
            public Action<ITinyMessage> Deliver;
            public ITinyMessageProxy Proxy;
        }

        /// <summary>
        /// Adapts a Subscription to ITinyMessageSubscription so that a proxy is given something to
        /// call Deliver on.
        /// </summary>
        private sealed class DeliverySubscription : ITinyMessageSubscription
        {
            private readonly Subscription subscription;

            public DeliverySubscription(Subscription subscription)
            {
                this.subscription = subscription;
            }

            public TinyMessageSubscriptionToken SubscriptionToken { get { return subscription.Token; } }

            public bool ShouldAttemptDelivery(ITinyMessage message)
            {
                return subscription.Filter(message);
            }

            public void Deliver(ITinyMessage message)
            {
                subscription.Deliver(message);
            }
        }

        /// <summary>
        /// Every read and write of this list is done under a lock on the list itself.
        /// </summary>
        private readonly List<Subscription> subscriptions = new List<Subscription>();

        public TinyMessageSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction) where TMessage : class, ITinyMessage
        {
            // Overloads without a filter accept every message, and all overloads end in the
            // four-argument Subscribe.
            return Subscribe(deliveryAction, m => true, true, null);
        }

        public TinyMessageSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction, ITinyMessageProxy proxy) where TMessage : class, ITinyMessage
        {
            return Subscribe(deliveryAction, m => true, true, proxy);
        }

        public TinyMessageSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction, bool useStrongReferences) where TMessage : class, ITinyMessage
        {
            return Subscribe(deliveryAction, m => true, useStrongReferences, null);
        }

        public TinyMessageSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction, bool useStrongReferences, ITinyMessageProxy proxy) where TMessage : class, ITinyMessage
        {
            return Subscribe(deliveryAction, m => true, useStrongReferences, proxy);
        }

        public TinyMessageSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction, Func<TMessage, bool> messageFilter) where TMessage : class, ITinyMessage
        {
            return Subscribe(deliveryAction, messageFilter, true, null);
        }

        public TinyMessageSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction, Func<TMessage, bool> messageFilter, ITinyMessageProxy proxy) where TMessage : class, ITinyMessage
        {
            return Subscribe(deliveryAction, messageFilter, true, proxy);
        }

        public TinyMessageSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction, Func<TMessage, bool> messageFilter, bool useStrongReferences) where TMessage : class, ITinyMessage
        {
            return Subscribe(deliveryAction, messageFilter, useStrongReferences, null);
        }

        // References are always held strongly here.
        public TinyMessageSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction, Func<TMessage, bool> messageFilter, bool useStrongReferences, ITinyMessageProxy proxy) where TMessage : class, ITinyMessage
        {
            // Both delegates are checked here, so a null never reaches Publish.
            if (deliveryAction == null) throw new ArgumentNullException("deliveryAction");
            if (messageFilter == null) throw new ArgumentNullException("messageFilter");
            // The casts in Filter and Deliver hold because Publish only picks subscriptions whose
            // MessageType is assignable from the published type.
            var subscription = new Subscription
            {
                Token = new TinyMessageSubscriptionToken(this),
                MessageType = typeof(TMessage),
                Filter = m => messageFilter((TMessage)m),
                Deliver = m => deliveryAction((TMessage)m),
                Proxy = proxy
            };
            lock (subscriptions)
                subscriptions.Add(subscription);
            return subscription.Token;
        }

        public void Unsubscribe<TMessage>(TinyMessageSubscriptionToken subscriptionToken) where TMessage : class, ITinyMessage
        {
            Unsubscribe(subscriptionToken);
        }

        /// <summary>
        /// Removes every subscription with this token; an unknown or already removed token changes
        /// nothing.
        /// </summary>
        internal void Unsubscribe(TinyMessageSubscriptionToken subscriptionToken)
        {
            lock (subscriptions)
                subscriptions.RemoveAll(s => s.Token == subscriptionToken);
        }

        public void Publish<TMessage>(TMessage message) where TMessage : class, ITinyMessage
        {
            if (message == null) throw new ArgumentNullException("message");
            List<Subscription> targets;
            // The targets are copied under the lock and run outside it, so a handler can subscribe
            // or unsubscribe without changing the list being walked. Matching uses the
            // compile-time TMessage: a subscriber to a base message type also gets messages
            // published as a derived type.
            lock (subscriptions)
                targets = subscriptions.Where(s => s.MessageType.IsAssignableFrom(typeof(TMessage))).ToList();
            foreach (var subscription in targets)
            {
                var delivery = new DeliverySubscription(subscription);
                // The filter runs before any proxy, so a proxy only sees messages that passed it.
                // An exception from a filter or handler leaves Publish, and the remaining targets
                // are not reached.
                if (!delivery.ShouldAttemptDelivery(message))
                    continue;
                // With a proxy, the proxy decides how and whether delivery.Deliver is called;
                // otherwise the handler runs on the publishing thread.
                if (subscription.Proxy != null)
                    subscription.Proxy.Deliver(message, delivery);
                else
                    delivery.Deliver(message);
            }
        }

        public void PublishAsync<TMessage>(TMessage message) where TMessage : class, ITinyMessage
        {
            PublishAsync(message, null);
        }

        public void PublishAsync<TMessage>(TMessage message, AsyncCallback callback) where TMessage : class, ITinyMessage
        {
            // Publish runs on the thread pool, and the callback gets the Task as its IAsyncResult
            // once it ends, faulted or not. Without a callback, an exception from Publish stays in
            // the unobserved task.
            Task task = Task.Run(() => Publish(message));
            if (callback != null)
                task.ContinueWith(t => callback(t));
        }
    }
}
