/*
 * Orchestrated phases from None to Finished, where warmup, training and cooldown each have their
 * own finished step.
 */
namespace Sydenor.Backend.Training.OrchestratedTraining
{
    public enum OrchestratedTrainingState
    {
        None,
        Prepared,
        WarmUp,
        WarmUpFinished,
        Training,
        TrainingFinished,
        Cooldown,
        CooldownFinished,
        Finished
    }
}
