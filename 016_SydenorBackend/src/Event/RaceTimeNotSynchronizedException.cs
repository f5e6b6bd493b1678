/*
 * An exception that carries only a message, thrown when server time is read before any
 * synchronization.
 */
using System;

namespace Sydenor.Backend.Event
{
    public class RaceTimeNotSynchronizedException : Exception
    {
        public RaceTimeNotSynchronizedException(string message) : base(message)
        {
        }
    }
}
