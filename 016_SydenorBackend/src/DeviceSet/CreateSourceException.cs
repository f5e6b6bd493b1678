/*
 * An exception that carries only a message and adds no members.
 */
using System;

namespace Sydenor.Backend.DeviceSet
{
    public class CreateSourceException : Exception
    {
        public CreateSourceException(string message) : base(message)
        {

        }
    }
}
