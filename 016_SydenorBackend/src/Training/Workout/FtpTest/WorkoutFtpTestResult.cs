/*
 * Holds the outcome of an FTP test workout: its type, a success flag, the FTP value and the index
 * of the last completed segment.
 */
using Sydenor.Backend.Workout.Model;

namespace Sydenor.Backend.Training.Workout.FtpTest
{
    public class WorkoutFtpTestResult
    {
        public WorkoutType WorkoutType { get; set; }
        public bool Success { get; set; }
        public int Ftp { get; set; }
        public int LastCompletedTestSegmentIndex { get; set; }
    }
}
