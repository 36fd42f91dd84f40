/*
 * Exception that carries only a message, which it passes to the base Exception.
 */
using System;

namespace Mivolin.Terminal.Adapter.Install.Framework
{
    public class TaskResultException : Exception
    {
        public TaskResultException(string message)
            : base(message)
        {
        }
    }
}
