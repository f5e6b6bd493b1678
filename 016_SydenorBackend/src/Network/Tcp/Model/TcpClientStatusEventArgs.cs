/*
 * EventArgs wrapper that carries a single TCP status change to event handlers, fixed at
 * construction.
 */
using System;

namespace Sydenor.Backend.Network.Tcp.Model
{
    public class TcpClientStatusEventArgs : EventArgs
    {
        public TcpClientStatusEventArgs(TcpClientStatusChange statusChange)
        {
            StatusChange = statusChange;
        }

        public TcpClientStatusChange StatusChange { get; }
    }
}
