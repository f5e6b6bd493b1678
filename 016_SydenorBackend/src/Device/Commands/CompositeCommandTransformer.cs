/*
 * Chains transformers. Each one receives the previous one's output, starting with the original
 * command, in enumeration order. An empty sequence returns the command unchanged.
 */
using System;
using System.Collections.Generic;

namespace Sydenor.Backend.Device.Commands
{
    public sealed class CompositeCommandTransformer : ICommandTransformer
    {
        private readonly IEnumerable<ICommandTransformer> transformers;

        public CompositeCommandTransformer(IEnumerable<ICommandTransformer> transformers)
        {
            this.transformers = transformers ?? throw new ArgumentNullException(nameof(transformers));
        }

        public Command Transform(Command command)
        {
            Command result = command;

            foreach (ICommandTransformer transformer in transformers)
            {
                result = transformer.Transform(result);
            }

            return result;
        }
    }
}
