/*
 * Exception type with no added state; its constructors only forward message and inner exception to
 * Exception.
 */
using System;

namespace TellaDor.Services
{
    public class ServiceLocatorException : Exception
    {
        public ServiceLocatorException(string message): base(message)
        {
        }

        public ServiceLocatorException(string message, Exception innerException): base(message, innerException)
        {
        }
    }
}
