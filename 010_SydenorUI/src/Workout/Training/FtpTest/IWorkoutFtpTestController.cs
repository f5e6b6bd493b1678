/*
 * Defines the FTP test's lifecycle states, the kinds of info view it shows, and a controller
 * contract exposing results and which ride controls are enabled.
 */
using Sydenor.Backend.Training.Workout.FtpTest;
using System;

namespace Sydenor.UI.Workout.Training.FtpTest
{
    public enum FtpTestState
    {
        NotStarted,
        Running,
        Finished
    }

    public enum FtpTestInfoViewType
    {
        Cooldown,
        Start,
        Violation
    }

    public interface IWorkoutFtpTestController
    {
        Action<bool> TestInfoVisibilityAction { get; set; }
        Action<FtpTestInfoViewContent> TestInfoViewUpdateAction { get; set; }
        WorkoutFtpTestResult FtpResult { get; }
        FtpTestState CurrentState { get; }
        bool SegmentControlButtonsEnabled { get; }
        bool CanPause { get; }
        bool ResistanceButtonsEnabled { get; }

        /// <summary>
        /// Returns an FtpTestState, so callers can poll it and watch for Finished.
        /// </summary>
        FtpTestState UpdateTest();
        void Terminate();
    }
}
