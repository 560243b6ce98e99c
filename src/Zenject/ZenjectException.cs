/*
 * Zenject exception type with a message-only constructor and a message-plus-inner-exception
 * constructor; DebuggerStepThrough makes the debugger step over its code.
 */
using System;

namespace Zenject
{
    [System.Diagnostics.DebuggerStepThrough]
    public class ZenjectException : Exception
    {
        public ZenjectException(string message) : base(message)
        {
        }

        public ZenjectException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
