/*
 * Layout wrapper registered as "onexception" that renders its inner layout only for events
 * carrying an exception and yields an empty string otherwise; Transform passes the text through
 * unchanged.
 */
using NLog;
using NLog.Config;
using NLog.LayoutRenderers;
using NLog.LayoutRenderers.Wrappers;


namespace PeldaRia.Logging
{
    [LayoutRenderer("onexception")]
    [ThreadAgnostic]
    public sealed class OnExceptionLayoutRendererWrapper : WrapperLayoutRendererBase
    {
        protected override string RenderInner(LogEventInfo logEvent)
        {
            return logEvent.Exception != null ? base.RenderInner(logEvent) : string.Empty;
        }

        protected override string Transform(string text)
        {
            return text;
        }
    }
}
