/*
 * Exception subclass that adds no members of its own and only passes a message, an inner exception
 * or serialization data to the matching base Exception constructors.
 */
using System;
using System.Runtime.Serialization;

namespace BrilaRix.Runtime.Panmark
{
    public class PanMarkFileProcessingException : Exception
    {
        public PanMarkFileProcessingException()
        {
        }

        public PanMarkFileProcessingException(string message) : base(message)
        {
        }

        public PanMarkFileProcessingException(string message, Exception innerException) : base(message, innerException)
        {
        }

        protected PanMarkFileProcessingException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
