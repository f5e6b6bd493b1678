/*
 * Forces or eases busy and training states, and reports the current AppState.
 */
namespace Sydenor.UI.Sys.StateMachine
{
    public interface IAppStateMachine
    {
        void ForceBusy();
        void EaseBusy();
        void ForceTraining();
        void EaseTraining();
        AppState GetCurrentState();
    }
}
