/*
 * Exception type that only forwards a message, and optionally an inner exception, to the base
 * Exception constructors.
 */
using System;

namespace TellaDor.Services
{
    public class InconsistentServiceDataException : Exception
    {
        public InconsistentServiceDataException(string message): base(message)
        {
        }

        public InconsistentServiceDataException(string message, Exception innerException): base(message, innerException)
        {
        }
    }
}
