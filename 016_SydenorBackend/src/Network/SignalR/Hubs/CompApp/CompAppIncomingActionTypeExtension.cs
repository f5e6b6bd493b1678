/*
 * Classifies incoming companion actions for CompAppHub.ProcessMessage. Four start kinds count as
 * starting a session, and only DialogAction is accepted in every app state.
 */
namespace Sydenor.Backend.Network.SignalR.Hubs.CompApp
{
  public static class CompAppIncomingActionTypeExtension
  {
    public static bool IsStartTrainingSessionAction(this CompAppIncomingActionType actionType)
    {
      // Any type not listed here returns false, DialogAction included.
      return actionType switch
      {
        CompAppIncomingActionType.StartEvent          => true,
        CompAppIncomingActionType.StartTraining         => true,
        CompAppIncomingActionType.StartWorkout          => true,
        CompAppIncomingActionType.StartControlWorkout => true,
        _                                              => false,
      };
    }

    public static bool IsAppStateAgnosticAction(this CompAppIncomingActionType actionType)
    {
      if (actionType == CompAppIncomingActionType.DialogAction)
      {
        return true;
      }

      return false;
    }
  }
}
