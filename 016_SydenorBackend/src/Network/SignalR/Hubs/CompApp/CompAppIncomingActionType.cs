/*
 * Lists the actions the companion app can send in. None of the members has an explicit value, so
 * each is numbered by its position from 0. For example, StartEvent is 0 and Start is 4. Inserting
 * or reordering members therefore shifts the number of every member that follows.
 */
namespace Sydenor.Backend.Network.SignalR.Hubs.CompApp
{
    public enum CompAppIncomingActionType
    {
        StartEvent,
        StartTraining,
        StartWorkout,
        StartControlWorkout,
        Start,
        EndWarmup,
        EndCooldown,
        Resume,
        Pause,
        Stop,
        SkipInterval,
        IncreasePower,
        DecreasePower,
        ResetPower,
        SetTargetValue,
        SwitchControlMode,
        CreateLap,
        ChangePosition,
        CloseSummary,
        SetCameraModeAutoPanorama,
        SetCameraModeRearView,
        SetCameraModeFrontView,
        ToggleGui,
        DialogAction,
        TakeSnapshot,
        ToggleSaveFtp,
        SendKudos,
        SelectSnapshots,
        Rate,
        ToggleFavourite,
        SetGearIndex,
        PacePartnerAdd,
        PacePartnerRemove,
        PacePartnerAdjust,
        PacePartnerGroupIncrease,
        PacePartnerGroupDecrease,
        ToggleChat
    }
}
