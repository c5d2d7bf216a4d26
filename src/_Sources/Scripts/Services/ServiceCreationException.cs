/*
 * Exception carrying a message and an optional inner cause, both handed unchanged to
 * System.Exception.
 */
using System;

namespace TellaDor.Services
{
    public class ServiceCreationException : Exception
    {
        public ServiceCreationException(string message): base(message)
        {
        }

        public ServiceCreationException(string message, Exception innerException): base(message, innerException)
        {
        }
    }
}
