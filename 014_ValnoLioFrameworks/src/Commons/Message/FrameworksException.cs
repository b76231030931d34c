/*
 * An exception for the framework, built from a message and the exception it wraps.
 */
using System;

namespace ValnoLio.Frameworks.Commons.Message
{
    public class FrameworksException : Exception
    {
        public FrameworksException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
