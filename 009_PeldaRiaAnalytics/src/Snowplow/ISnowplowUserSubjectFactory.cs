using System;
using PeldaRia.Analytics.Model;
using SnowplowTracker;

namespace PeldaRia.Analytics.Snowplow
{
    /// <summary>
    /// Keeps the Snowplow subject of the signed-in user; SubjectChanged tells when it is replaced.
    /// </summary>
    public interface ISnowplowUserSubjectFactory
    {
        event EventHandler SubjectChanged;

        Subject GetSubject();

        void RegisterUser(SubjectSetupData user);

        void UnregisterUser();
    }
}
