/*
 * IOException raised when a TCP connection is lost; the retrying client rethrows it without
 * retrying.
 */
using System;
using System.IO;

namespace Sydenor.Backend.Network.Tcp.Model
{
    public class TcpClientLostConnectionException : IOException
    {
        public TcpClientLostConnectionException(string message, Exception innerException) 
            : base(message, innerException)
        {
        }
    }
}
