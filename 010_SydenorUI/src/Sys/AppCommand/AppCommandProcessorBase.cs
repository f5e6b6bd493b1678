/*
 * Adapts a processor written for one command type T to the untyped processor interface.
 * SupportedCommandType and IsSupported both report T. The untyped Process casts the command and
 * forwards it to the typed abstract Process.
 */
using System;
using Sydenor.Backend.Sys.AppCommand;
using Sydenor.Backend.Sys.AppCommand.Exception;

namespace Sydenor.UI.Sys.AppCommand
{
    public abstract class AppCommandProcessorBase<T>
        : IAppCommandProcessor where T : IAppCommand
    {
        public Type SupportedCommandType
        {
            get { return typeof(T); }
        }

        /// <summary>
        /// A command that is not a T raises AppCommandNotSupportedException and never reaches the
        /// typed overload.
        /// </summary>
        public void Process(IAppCommand baseCommand)
        {
            T command;
            if (baseCommand is T)
            {
                command = (T)baseCommand;
            }
            else
            {
                throw new AppCommandNotSupportedException(baseCommand, this);
            }

            Process(command);
        }

        public abstract void Process(T command);

        public bool IsSupported(IAppCommand command)
        {
            return command is T;
        }
    }
}
