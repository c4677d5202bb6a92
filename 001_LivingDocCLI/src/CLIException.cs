/*
 * Exception for user-facing failures. ArgumentResolver.Handle catches it, prints its message as an
 * error and returns exit code -1; the constructors only pass their values to the base class.
 */
using System;
using System.Runtime.Serialization;

namespace LivingDoc.CLI
{
    [Serializable]
    public class CLIException : Exception
    {
        public CLIException()
        {
        }

        public CLIException(string message) : base(message)
        {
        }

        public CLIException(string message, Exception inner) : base(message, inner)
        {
        }

        protected CLIException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
