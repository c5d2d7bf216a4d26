/*
 * Exception subclass adding nothing beyond the base: message, and optionally an inner exception,
 * go straight to Exception.
 */
using System;

namespace  TellaDor.Services
{
    public class VariableNotFoundException : Exception
    {
        public VariableNotFoundException(string message): base(message)
        {
        }

        public VariableNotFoundException(string message, Exception innerException): base(message, innerException)
        {
        }
    }
}
