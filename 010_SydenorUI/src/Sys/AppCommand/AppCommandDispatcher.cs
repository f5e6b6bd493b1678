using System;
using System.Collections.Generic;
using System.Linq;
using Sydenor.Backend.Sys.AppCommand;
using Sydenor.Backend.Sys.AppCommand.Exception;

namespace Sydenor.UI.Sys.AppCommand
{
    /// <summary>
    /// Routes each command to the first processor that accepts it.
    /// </summary>
    public class AppCommandDispatcher
        : IAppCommandDispatcher
    {
        private readonly List<IAppCommandProcessor> processors = new List<IAppCommandProcessor>();
        /// <summary>
        /// Holds the subset of processors that UnregisterUserProcessors can remove, so registration
        /// order is kept.
        /// </summary>
        private readonly List<IAppCommandProcessor> userProcessors = new List<IAppCommandProcessor>();

        /// <summary>
        /// Adds an app command processor which can be removed by calling UnregisterUserProcessors. Useful for debug/simulation toggles 
        /// </summary>
        /// <param name="processor">The processor which can be removed later by calling UnregisterUserProcessors</param>
        public void RegisterAsUserProcessor(IAppCommandProcessor processor)
        {
            // Register runs first, so a duplicate throws before the processor is tracked as a user
            // processor.
            Register(processor);
            userProcessors.Add(processor);
        }

        /// <summary>
        /// Adds an app command processor
        /// </summary>
        /// <param name="processor">The processor to add</param>
        public void Register(IAppCommandProcessor processor)
        {
            // Uniqueness is checked by exact command type only. Processors for a base type and a
            // derived type can both register, and Dispatch then picks whichever was registered
            // first.
            if (processors.Any(p => p.SupportedCommandType == processor.SupportedCommandType))
            {
                var message = $"Failed to register processor. There can be only one processor of {processor.SupportedCommandType}";
                throw new Exception(message);
            }

            processors.Add(processor);
        }

        /// <summary>
        /// Unregisteres all processors registered by calling RegisterAsUserProcessor
        /// </summary>
        public void UnregisterUserProcessors()
        {
            foreach (var up in userProcessors)
            {
                // Removes only the processors listed here; processors added through Register stay.
                processors.Remove(up);
            }

            userProcessors.Clear();
        }

        /// <summary>
        /// Invokes appropriate processor to process the given command. Throws an exception if no processor was registered for the command.
        /// </summary>
        /// <param name="command">Command to be processed.</param>
        /// <exception cref="AppCommandNotSupportedException">No procesor was registered for the given command.</exception>
        public void Dispatch(IAppCommand command)
        {
            // Picks the first match in registration order.
            var processor = processors.FirstOrDefault(p => p.IsSupported(command));
            if (processor == null)
                throw new AppCommandNotSupportedException(command, this);

            processor.Process(command);
        }
    }
}
