/*
 * Carries one flushed rider info message and whether any request merged into it asked for ordered
 * delivery.
 */
using MPCommon.Messages;
using System;

namespace MPCommon.Buffer.Args
{
    public class SendRiderInfoEventArgs : EventArgs
    {
        public SendRiderInfoEventArgs(bool ordered, RiderInfoMessage message)
        {
            this.Ordered = ordered;
            this.Message = message;
        }

        public bool Ordered { get; }

        public RiderInfoMessage Message { get; }
    }
}
