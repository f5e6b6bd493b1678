/*
 * Keeps the Snowplow Subject that identifies the current user and tells listeners when it changes.
 * RegisterUser builds a fresh subject from setup data and the session manager's user id, and
 * UnregisterUser installs an empty one. Both swap the subject under a lock and then raise
 * SubjectChanged, which the event publisher uses to update its tracker.
 */
using System;
using JetBrains.Annotations;
using PeldaRia.Analytics.Model;
using SnowplowTracker;

namespace PeldaRia.Analytics.Snowplow
{
    [UsedImplicitly]
    public class BasicSnowplowUserSubjectFactory : ISnowplowUserSubjectFactory
    {
        private readonly object subjectLock;
        private readonly ISnowplowUserSessionManager snowplowUserSessionManager;

        private Subject userSubject;

        public event EventHandler SubjectChanged;

        public BasicSnowplowUserSubjectFactory(ISnowplowUserSessionManager snowplowUserSessionManager)
        {
            this.snowplowUserSessionManager = snowplowUserSessionManager;
            userSubject = new Subject();
            subjectLock = new object();
        }

        public Subject GetSubject()
        {
            lock (subjectLock)
            {
                return userSubject;
            }
        }

        public void RegisterUser(SubjectSetupData user)
        {
            var subject = GetSubject(user);
            OnUpdateSubject(subject);
        }

        public void UnregisterUser()
        {
            OnUpdateSubject(new Subject());
        }

        /// <summary>
        /// Null setup data gives an empty subject, the same as UnregisterUser installs.
        /// </summary>
        private Subject GetSubject(SubjectSetupData data)
        {
            var subject = new Subject();

            if (data == null)
            {
                return subject;
            }

            subject.SetLanguage(data.LanguageCode);
            subject.SetUserId(data.FirebaseUid);
            //Domain User ID = user-session ID, more: https://docs.snowplowanalytics.com/docs/understanding-your-pipeline/differentiating-user-identifiers/#domain-userid
            subject.SetDomainUserId(snowplowUserSessionManager.GetSessionUserId());

            return subject;
        }

        /// <summary>
        /// The event is raised after the lock is released, so handlers that call GetSubject read
        /// the new subject without running inside the lock.
        /// </summary>
        private void OnUpdateSubject(Subject subject)
        {
            lock (subjectLock)
            {
                userSubject = subject;
            }
            SubjectChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
