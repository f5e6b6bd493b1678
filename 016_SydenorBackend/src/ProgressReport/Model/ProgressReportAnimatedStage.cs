/*
 * Lists the stages of an animated progress report.
 */
namespace Sydenor.Backend.ProgressReport.Model;

public enum ProgressReportAnimatedStage
{
    Career,
    Challenges,
    WeeklyQuests,
    AllTimeRecord,
    Achievements,
    TrainingStatus
}
