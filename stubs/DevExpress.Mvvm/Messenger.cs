// Stand-in for DevExpress.Mvvm's Messenger (DevExpress MVVM, not served here): recipients register
// an action for a message type, Send hands a message to every action registered for exactly its
// type, and Unregister removes a recipient's actions.
using System;
using System.Collections.Generic;
using System.Linq;

namespace DevExpress.Mvvm
{
    public interface IMessenger
    {
        void Register<TMessage>(object recipient, Action<TMessage> action);
        void Unregister<TMessage>(object recipient, Action<TMessage> action);
        void Send<TMessage>(TMessage message);
    }

    public class Messenger : IMessenger
    {
        private static IMessenger _default = new Messenger();
        private readonly List<Registration> _registrations = new List<Registration>();

        /// <summary>The messenger shared by the whole program; can be replaced.</summary>
        public static IMessenger Default
        {
            get { return _default; }
            set { _default = value ?? new Messenger(); }
        }

        public void Register<TMessage>(object recipient, Action<TMessage> action)
        {
            if (recipient == null)
                throw new ArgumentNullException(nameof(recipient));
            if (action == null)
                throw new ArgumentNullException(nameof(action));
            lock (_registrations)
                _registrations.Add(new Registration(recipient, typeof(TMessage), action));
        }

        /// <summary>
        /// Removes the recipient's actions for the message type. An action matches when it runs the
        /// same method as the one registered, so a fresh lambda from the same place matches too; a
        /// null action removes all of the recipient's actions for the type.
        /// </summary>
        public void Unregister<TMessage>(object recipient, Action<TMessage> action)
        {
            lock (_registrations)
                _registrations.RemoveAll(r => ReferenceEquals(r.Recipient, recipient)
                    && r.MessageType == typeof(TMessage)
                    && (action == null || r.Action.Method == action.Method));
        }

        /// <summary>Calls, in registration order, every action registered for the message's type.</summary>
        public void Send<TMessage>(TMessage message)
        {
            Registration[] targets;
            lock (_registrations)
                targets = _registrations.Where(r => r.MessageType == typeof(TMessage)).ToArray();
            foreach (Registration registration in targets)
                ((Action<TMessage>)registration.Action)(message);
        }

        private sealed class Registration
        {
            public Registration(object recipient, Type messageType, Delegate action)
            {
                Recipient = recipient;
                MessageType = messageType;
                Action = action;
            }

            public object Recipient { get; }
            public Type MessageType { get; }
            public Delegate Action { get; }
        }
    }
}
