/*
 * An exception type whose four constructors each pass their arguments to Exception unchanged: no
 * message, a message, a message with an inner exception, or serialization data.
 */
namespace BrilaRix.Runtime.Legacy
{
    using System;
    using System.Runtime.Serialization;

    public class LegacyFileProcessorException : Exception
    {
        public LegacyFileProcessorException()
        {
        }

        public LegacyFileProcessorException(string message) : base(message)
        {
        }

        public LegacyFileProcessorException(string message, Exception innerException) : base(message, innerException)
        {
        }

        protected LegacyFileProcessorException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
