/*
 * Tracks a pending command together with its start time and timeout, which defaults to 3 seconds.
 * Polling CheckInvalidateAndInvoke expires the command by reporting Expired to its callback.
 */
using System;
using PeldaRia.Utils.Clocks;

namespace Sydenor.Backend.Device.Commands
{
    public class CommandWrapper
    {
        public static readonly TimeSpan DefaultCommandTimeout = TimeSpan.FromSeconds(3);

        public readonly Command Command;
        public readonly TimeSpan StartTime;

        public readonly BaseParams Params;

        public readonly TimeSpan CommandTimeout;

        public CommandWrapper(Command command, TimeSpan startTime, BaseParams baseParams = null)
            : this(command, startTime, DefaultCommandTimeout, baseParams)
        {
        }

        public CommandWrapper(Command command, TimeSpan startTime, TimeSpan timeout, BaseParams baseParams = null)
        {
            Command = command;
            StartTime = startTime;
            Params = baseParams;
            CommandTimeout = timeout;
        }

        public bool CheckInvalidateAndInvoke()
        {
            // Expiry is strict. A command started at 10 s with a 3 s timeout is still live at
            // exactly 13 s and expires just after. Each call past the deadline invokes the
            // callback again.
            if (Clock.Now - CommandTimeout > StartTime)
            {
                Command.InvokeAction(CommandResponseCode.Expired);
                return true;
            }

            return false;
        }
    }
}
