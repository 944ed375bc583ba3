/*
 * An exception type that carries only a message, with no inner exception.
 */
using System;

namespace LorbeRel.Nat.Exceptions
{
    public class CommandRunnerException : Exception
    {
        public CommandRunnerException(string message) : base(message)
        {
        }
    }
}
