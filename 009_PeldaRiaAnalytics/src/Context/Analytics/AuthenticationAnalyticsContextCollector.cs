/*
 * Typed context collector for how the user signed in. Init limits it to the login and login_failed
 * events, and its With methods set the provider and auto_login parameters that Register carries to
 * the registration.
 */
using JetBrains.Annotations;
using PeldaRia.Analytics.Common;

namespace PeldaRia.Analytics.Context.Analytics
{
    /// <summary>
    /// How the user signed in, attached to the login and login failure events.
    /// </summary>
    [UsedImplicitly]
    public class AuthenticationAnalyticsContextCollector : BaseGenericAnalyticsContextDataCollector
    {
        public override string ContextName => "authentication_context";

        public override void Init(IAnalyticContextDataCollector contextDataCollector)
        {
            // base.Init has to run first, since it sets the DataCollector used on the next line.
            base.Init(contextDataCollector);
            DataCollector
                .WithApplyFor("login")
                .WithApplyFor("login_failed");
        }

        /// <summary>
        /// Calling this before Init fails, because DataCollector is still null.
        /// </summary>
        public AuthenticationAnalyticsContextCollector WithProvider(string provider)
        {
            DataCollector.WithParameterValue("provider", provider);
            return this;
        }

        public AuthenticationAnalyticsContextCollector WithAutoLogin(bool autoLogin)
        {
            DataCollector.WithParameterValue("auto_login", autoLogin);
            return this;
        }
    }
}
