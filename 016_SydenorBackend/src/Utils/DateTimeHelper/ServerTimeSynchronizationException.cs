using System;

namespace Sydenor.Backend.Utils.DateTimeHelper
{
    /// <summary>
    /// Server time could not be synchronized, so times that depend on it (event starts) can't be
    /// trusted.
    /// </summary>
    public class ServerTimeSynchronizationException : Exception
    {
        public ServerTimeSynchronizationException(string message) : base(message)
        {
        }
    }
}
