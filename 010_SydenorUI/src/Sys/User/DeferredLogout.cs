using System;
using NLog;
using Sydenor.Backend.Auth;
using Sydenor.UI.Sys.StateMachine;
using PeldaRia.Logging;

namespace Sydenor.UI.Sys.User
{
    /// <summary>
    /// Defers a logout until the player is not in a ride, so the ride stays bound to the user
    /// who rode it. A pending logout is applied when the state machine returns to
    /// <see cref="AppState.Idle"/>, or at once when the request is made while no ride is in progress.
    /// </summary>
    public class DeferredLogout
    {
        /// <summary>
        /// Unqualified argument of <see cref="Request"/>: logs out whoever is logged in.
        /// </summary>
        public const string AnyUser = null;

        /// <summary>
        /// The state machine is read both on request and on every Update tick to decide when a
        /// logout may run.
        /// </summary>
        private readonly IAppStateMachine stateMachine;
        private readonly ILoginManager loginManager;
        private readonly Action<string> logout;

        /// <summary>
        /// Cleared only through ClearPending, which resets the uid and reason together.
        /// </summary>
        private bool logoutPending;

        // Provenance of the pending logout. null = unscoped request ->
        // it fires for whoever is logged in; otherwise the logout fires only while the
        // logged-in user is still the one on which the request was placed.
        private string pendingFirebaseUid;

        // First qualified reason of the pending logout.
        private string pendingReason;

        // true once the player has been in InTraining since the last Idle.
        private bool rideSinceIdle;

        /// <param name="logout">
        /// Actual logout, called only when it is safe and with the reason of the request.
        /// </param>
        public DeferredLogout(IAppStateMachine stateMachine, ILoginManager loginManager, Action<string> logout)
        {
            this.stateMachine = stateMachine ?? throw new ArgumentNullException(nameof(stateMachine));
            this.loginManager = loginManager ?? throw new ArgumentNullException(nameof(loginManager));
            this.logout = logout ?? throw new ArgumentNullException(nameof(logout));
        }

        /// <summary>
        /// true while a logout is waiting for the ride to end.
        /// </summary>
        public bool IsPending
        {
            get { return logoutPending; }
        }

        /// <summary>
        /// No ride took place since the last Idle and the player is not in InTraining.
        /// </summary>
        private bool IsRideOver
        {
            get
            {
                // rideSinceIdle keeps the logout deferred after leaving InTraining until Idle is
                // reached, for example while the results of a ride are still showing.
                return !rideSinceIdle &&
                       stateMachine.GetCurrentState() != AppState.InTraining;
            }
        }

        /// <summary>
        /// Request for logout, deferred while a ride is in progress. <paramref name="reason"/>
        /// is passed to the final logout; the first non-blank reason of a pending logout wins.
        /// <para>
        /// <paramref name="firebaseUid"/> is the user the logout refers to. A request for another
        /// user than the logged-in one is ignored, and a mismatch at logout execution discards the
        /// logout. null = unscoped request -> fires for whoever is logged in.
        /// </para>
        /// </summary>
        public void Request(string firebaseUid, string reason = null)
        {
            // With no one logged in the request is dropped, not queued for a later login.
            if (!loginManager.IsLogged)
            {
                // Nothing logged in: nothing to log out (neither pending nor execution).
                return;
            }

            // A scoped request for a user who is no longer logged in is ignored outright.
            if (firebaseUid != null && firebaseUid != loginManager.LoggedUserFirebaseUid)
            {
                Log.Warn(
                    "Stale logout request ignored, another user is logged in [FirebaseUid: {FirebaseUid}]",
                    firebaseUid);
                return;
            }

            // A pending logout tied to a previous user is dropped, so its reason and scope cannot
            // carry over to the new user.
            if (logoutPending && pendingFirebaseUid != null &&
                pendingFirebaseUid != loginManager.LoggedUserFirebaseUid)
            {
                // The pending logout belonged to another user: reset it before taking the new request.
                ClearPending();
            }

            // Once any unscoped request is pending, the pending logout stays unscoped: a later
            // scoped request cannot narrow it.
            pendingFirebaseUid = firebaseUid == null || logoutPending && pendingFirebaseUid == null
                ? null
                : firebaseUid;
            logoutPending = true;
            // Blank reasons never claim the slot, so a later non-blank reason can still win.
            if (!string.IsNullOrWhiteSpace(reason) && pendingReason == null)
            {
                // first qualified reason wins.
                pendingReason = reason;
            }

            // With no ride under way the logout runs immediately instead of waiting for Update.
            if (IsRideOver)
            {
                LogOutPending();
            }
        }

        /// <summary>
        /// State tick: tracks whether the player has been in a ride and applies the
        /// deferred logout upon returning to Idle.
        /// </summary>
        public void Update()
        {
            // Update has to be called regularly; the deferred logout runs only from here or from
            // Request.
            AppState state = stateMachine.GetCurrentState();
            switch (state)
            {
                case AppState.Idle:
                    // Reaching Idle clears the ride flag first, so IsRideOver holds for requests
                    // made after this point.
                    rideSinceIdle = false;
                    if (IsPending)
                    {
                        LogOutPending();
                    }

                    break;

                case AppState.InTraining:
                    rideSinceIdle = true;
                    break;
            }
        }

        private void LogOutPending()
        {
            // The values are copied before ClearPending so the logout still gets them, and state
            // is already clean if logout re-enters Request.
            string reason = pendingReason;
            string uid = pendingFirebaseUid;
            ClearPending();
            if (!loginManager.IsLogged)
            {
                // A logout took place in the meantime: nothing left to log out.
                return;
            }

            // A scoped logout never logs out a different user who signed in meanwhile.
            if (uid != null && loginManager.LoggedUserFirebaseUid != uid)
            {
                // Someone else logged in the meantime: the deferred logout refers to a past user
                // -> no logout (never another user).
                return;
            }

            logout(reason);
        }

        private void ClearPending()
        {
            logoutPending = false;
            pendingFirebaseUid = null;
            pendingReason = null;
        }
        private static readonly ILogger Log = SydenorLogger.GetLogger();
    }
}
