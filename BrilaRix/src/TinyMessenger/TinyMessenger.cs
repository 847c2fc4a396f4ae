using System;
using System.Linq;

namespace TinyMessenger
{
    #region Public Interfaces

    /// <summary>
    /// Tiny Messenger Message.
    /// </summary>
    /// <remarks>
    /// Messages are simple, plain objects that act as communication between classes.
    /// </remarks>
    public interface ITinyMessage
    {
        /// <summary>
        /// Sender of the message, or null if not supported by the message implementation.
        /// </summary>
        Object Sender { get; }
    }



    /// <summary>
    /// Tiny Messenger Message Subscription.
    /// </summary>
    public interface ITinyMessageSubscription
    {
        /// <summary>
        /// Subscription token.
        /// </summary>
        TinyMessageSubscriptionToken SubscriptionToken { get; }

        /// <summary>
        /// Whether delivery of the message should be attempted.
        /// </summary>
        /// <param name="message">Message to deliver</param>
        /// <returns>True if the message should be delivered</returns>
        Boolean ShouldAttemptDelivery(ITinyMessage message);

        /// <summary>
        /// Deliver the message.
        /// </summary>
        /// <param name="message">Message to deliver</param>
        void Deliver(ITinyMessage message);

    }

    /// <summary>
    /// Tiny Messenger Message Proxy interface.
    /// </summary>
    public interface ITinyMessageProxy
    {
        /// <summary>
        /// Deliver the message.
        /// </summary>
        /// <remarks>
        /// Context is given to aid the proxy in message delivery. For instance, if the proxy delivers
        /// this message on a particular thread, the proxy must know the corresponding action and 
        /// tell the targeted subscription to deliver the message.
        /// </remarks>
        /// <param name="message">Message to deliver</param>
        /// <param name="subscription">Subscription to deliver to</param>
        void Deliver(ITinyMessage message, ITinyMessageSubscription subscription);
    }

    /// <summary>
    /// Defines a contract for message hub.
    /// </summary>
    public interface ITinyMessengerHub
    {
        /// <summary>
        /// Subscribe to a message type using the default <see cref="TinyMessageSubscriptionToken"/> creation options.
        /// </summary>
        /// <param name="deliveryAction">Action to invoke when message is delivered</param>
        /// <returns>A <see cref="TinyMessageSubscriptionToken"/> used for unsubscribing from messages</returns>
        TinyMessageSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction)
            where TMessage : class, ITinyMessage;

        /// <summary>
        /// Subscribe to a message type using the default <see cref="TinyMessageSubscriptionToken"/> creation options and the supplied proxy.
        /// </summary>
        /// <param name="deliveryAction">Action to invoke when message is delivered</param>
        /// <param name="proxy">Proxy used for message delivery</param>
        /// <returns>A <see cref="TinyMessageSubscriptionToken"/> used for unsubscribing from messages</returns>
        TinyMessageSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction, ITinyMessageProxy proxy)
            where TMessage : class, ITinyMessage;

        /// <summary>
        /// Subscribe to a message type, specifying if strong references should be used.
        /// </summary>
        /// <param name="deliveryAction">Action to invoke when message is delivered</param>
        /// <param name="useStrongReferences">Use strong references, meaning the messenger instance will hold a reference to the recipient</param>
        /// <returns>A <see cref="TinyMessageSubscriptionToken"/> used for unsubscribing from messages</returns>
        TinyMessageSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction, Boolean useStrongReferences)
            where TMessage : class, ITinyMessage;

        /// <summary>
        /// Subscribe to a message type, specifying if strong references should be used and using the supplied proxy.
        /// </summary>
        /// <param name="deliveryAction">Action to invoke when message is delivered</param>
        /// <param name="useStrongReferences">Use strong references, meaning the messenger instance will hold a reference to the recipient</param>
        /// <param name="proxy">Proxy used for message delivery</param>
        /// <returns>A <see cref="TinyMessageSubscriptionToken"/> used for unsubscribing from messages</returns>
        TinyMessageSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction, Boolean useStrongReferences, ITinyMessageProxy proxy)
            where TMessage : class, ITinyMessage;

        /// <summary>
        /// Subscribe to a message type with message filtering, using the default <see cref="TinyMessageSubscriptionToken"/> creation options.
        /// </summary>
        /// <param name="deliveryAction">Action to invoke when message is delivered</param>
        /// <param name="messageFilter">Filter function</param>
        /// <returns>A <see cref="TinyMessageSubscriptionToken"/> used for unsubscribing from messages</returns>
        TinyMessageSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction, Func<TMessage, bool> messageFilter)
            where TMessage : class, ITinyMessage;

        /// <summary>
        /// Subscribe to a message type with message filtering, using the default <see cref="TinyMessageSubscriptionToken"/> creation options and the supplied proxy.
        /// </summary>
        /// <param name="deliveryAction">Action to invoke when message is delivered</param>
        /// <param name="messageFilter">Filter function</param>
        /// <param name="proxy">Proxy used for message delivery</param>
        /// <returns>A <see cref="TinyMessageSubscriptionToken"/> used for unsubscribing from messages</returns>
        TinyMessageSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction, Func<TMessage, bool> messageFilter, ITinyMessageProxy proxy)
            where TMessage : class, ITinyMessage;

        /// <summary>
        /// Subscribe to a message type with message filtering, specifying if strong references should be used.
        /// </summary>
        /// <param name="deliveryAction">Action to invoke when message is delivered</param>
        /// <param name="messageFilter">Filter function</param>
        /// <param name="useStrongReferences">Use strong references, meaning the messenger instance will hold a reference to the recipient</param>
        /// <returns>A <see cref="TinyMessageSubscriptionToken"/> used for unsubscribing from messages</returns>
        TinyMessageSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction, Func<TMessage, bool> messageFilter, Boolean useStrongReferences)
            where TMessage : class, ITinyMessage;

        /// <summary>
        /// Subscribe to a message type with message filtering, specifying if strong references should be used and using the supplied proxy.
        /// </summary>
        /// <param name="deliveryAction">Action to invoke when message is delivered</param>
        /// <param name="messageFilter">Filter function</param>
        /// <param name="useStrongReferences">Use strong references, meaning the messenger instance will hold a reference to the recipient</param>
        /// <param name="proxy">Proxy used for message delivery</param>
        /// <returns>A <see cref="TinyMessageSubscriptionToken"/> used for unsubscribing from messages</returns>
        TinyMessageSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction, Func<TMessage, bool> messageFilter, Boolean useStrongReferences, ITinyMessageProxy proxy)
            where TMessage : class, ITinyMessage;

        /// <summary>
        /// Unsubscribe from a particular message type.
        /// </summary>
        /// <typeparam name="TMessage">Type of message</typeparam>
        /// <param name="subscriptionToken">Subscription token received from Subscribe</param>
        void Unsubscribe<TMessage>(TinyMessageSubscriptionToken subscriptionToken)
            where TMessage : class, ITinyMessage;

        /// <summary>
        /// Publish a message to any subscribers
        /// </summary>
        /// <typeparam name="TMessage">Type of message</typeparam>
        /// <param name="message">Message to publish</param>
        void Publish<TMessage>(TMessage message)
            where TMessage : class, ITinyMessage;

        /// <summary>
        /// Asynchronously publish a message to any subscribers
        /// </summary>
        /// <typeparam name="TMessage">Type of message</typeparam>
        /// <param name="message">Message to publish</param>
        void PublishAsync<TMessage>(TMessage message)
            where TMessage : class, ITinyMessage;

        /// <summary>
        /// Asynchronously publish a message to any subscribers
        /// </summary>
        /// <typeparam name="TMessage">Type of message</typeparam>
        /// <param name="message">Message to publish</param>
        /// <param name="callback">Method to invoke on completion</param>
        void PublishAsync<TMessage>(TMessage message, AsyncCallback callback)
            where TMessage : class, ITinyMessage;

    }
    #endregion
}
