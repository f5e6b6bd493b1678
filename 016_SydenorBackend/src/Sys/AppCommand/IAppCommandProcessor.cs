/*
 * Contract for a handler that names its command type, checks support and processes commands.
 */
using System;

namespace Sydenor.Backend.Sys.AppCommand
{
	public interface IAppCommandProcessor
	{
		Type SupportedCommandType { get; }

		bool IsSupported(IAppCommand command);

		void Process(IAppCommand command);
	}
}
