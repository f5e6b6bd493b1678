/*
 * Exception types for app command handling. The base type keeps the failing command, and its
 * constructor is protected, so it is raised only through subclasses.
 * AppCommandNotSupportedException builds its message from the command's type name plus the name of
 * either the processor that rejected it or the dispatcher that could not resolve it.
 */
using System;
using JetBrains.Annotations;

namespace Sydenor.Backend.Sys.AppCommand.Exception
{
    public class AppCommandException : System.Exception
    {
        public IAppCommand Command { get; }

        protected AppCommandException([NotNull] IAppCommand command, string message, System.Exception innerException = null)
            : base(message, innerException)
        {
            this.Command = command;
        }
    }

    public class AppCommandNotSupportedException : AppCommandException
    {
        public AppCommandNotSupportedException([NotNull] IAppCommand command, [NotNull] IAppCommandProcessor processor)
            : base(command, $"Command {command.GetType().Name} is not supported by processor {processor.GetType().Name}")
        {
        }

        public AppCommandNotSupportedException([NotNull] IAppCommand command, [NotNull] IAppCommandDispatcher dispatcher) :
            base(command, $"Command {command.GetType().Name} can not be resolved by {dispatcher.GetType().Name}")
        {
        }
    }
}
