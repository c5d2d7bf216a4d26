/*
 * Plain exception subclass whose two constructors pass the message and any inner exception
 * straight to the base.
 */
using System;

namespace TellaDor.Services
{
    public class ServiceFactoryNotFoundException: Exception
    {
        public ServiceFactoryNotFoundException(string message): base(message)
        {
        }

        public ServiceFactoryNotFoundException(string message, Exception innerException): base(message, innerException)
        {
        }
    }
}
