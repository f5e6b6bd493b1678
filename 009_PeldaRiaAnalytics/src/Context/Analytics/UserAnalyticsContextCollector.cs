/*
 * Typed context collector for the signed-in user's email and Firebase uid, limited to the login
 * event.
 */
using JetBrains.Annotations;
using PeldaRia.Analytics.Common;

namespace PeldaRia.Analytics.Context.Analytics
{
    /// <summary>
    /// The signed-in user, attached to the login event.
    /// </summary>
    [UsedImplicitly]
    public class UserAnalyticsContextCollector : BaseGenericAnalyticsContextDataCollector
    {
        public override string ContextName => "user_context";

        public override void Init(IAnalyticContextDataCollector contextDataCollector)
        {
            base.Init(contextDataCollector);
            // The manager calls Init right after construction, so every instance has the login
            // limit before any With call. A With call made before Init would fail, because
            // DataCollector is still null.
            DataCollector.WithApplyFor("login");
        }

        public UserAnalyticsContextCollector WithEmail(string email)
        {
            DataCollector.WithParameterValue("email", email);
            return this;
        }

        public UserAnalyticsContextCollector WithFirebaseUID(string firebaseUid)
        {
            DataCollector.WithParameterValue("firebase_uid", firebaseUid);
            return this;
        }
    }
}
