/*
 * Exception built from an NLog event: its message is the formatted log message, and its StackTrace
 * is the attached exception's trace or, if that is empty, the call site rendered with file name.
 */
using NLog;
using NLog.LayoutRenderers;

namespace PeldaRia.Logging
{
    public class Error : System.Exception
    {
        private readonly string stack;

        public Error(LogEventInfo logEvent) : base(logEvent.FormattedMessage)
        {
            this.stack = !string.IsNullOrEmpty(logEvent.Exception?.StackTrace)
                ? logEvent.Exception.StackTrace
                :  renderer.Render(logEvent);
        }


        public override string StackTrace => stack;

        private static readonly CallSiteLayoutRenderer renderer = new CallSiteLayoutRenderer { FileName = true };
    }
}
