/*
 * Signals a failed or rejected exchange with the embosser. CheckAck retries only this exception
 * type, and both senders throw it for empty, negative or unknown responses.
 */
namespace BrilaRix.PrintDoc.Embosser.Serial
{
    using System;

    public class CommunicationException : System.Exception
    {
        public CommunicationException()
        {
        }

        public CommunicationException(string message)
            : base(message)
        {
        }

        public CommunicationException(string message, System.Exception inner)
            : base(message, inner)
        {
        }
    }
}
