/*
 * Turns an incoming action name and its JSON data string into a CompAppActionMessage. Actions that
 * carry a payload use the generic message, whose string constructor parses data into the listed
 * type; the others build the plain message and ignore data. Names are matched exactly and
 * case-sensitively. A null name throws ArgumentNullException and any other unknown name throws
 * ArgumentException. Nothing is caught here, so an exception raised while parsing data reaches the
 * caller.
 */
using System;
using MPCommon.Messages;
using Sydenor.Backend.Network.SignalR.Hubs.CompApp.Messages;
using Sydenor.Backend.Network.SignalR.Hubs.CompApp.Models.IncomingAction;
using Sydenor.Backend.Workout.ControlWorkout;
using Sydenor.PeldaRia.ThirdParty.SystemTextJson;

namespace Sydenor.Backend.Network.SignalR.Hubs.CompApp
{
    public static class CompAppIncomingDataFactory
    {
        public static CompAppActionMessage CreateMessage(string action, string data)
        {
            switch (action)
            {
                // Each of the four start actions parses into CompAppStartTrainingAction or a
                // subclass of it, so each carries recommId and itemId.
                case "startTraining":
                    return new CompAppActionMessage<CompAppStartTrainingAction>(CompAppIncomingActionType.StartTraining, data);
                case "startEvent":
                    // Adds a password to the shared start fields.
                    return new CompAppActionMessage<CompAppStartEventAction>(CompAppIncomingActionType.StartEvent, data);
                case "startWorkout":
                    // Adds an integer route id to the shared start fields.
                    return new CompAppActionMessage<CompAppStartWorkoutAction>(CompAppIncomingActionType.StartWorkout, data);
                case "startControlWorkout":
                    // Adds the control workout type and a target value to the shared start fields.
                    return new CompAppActionMessage<CompAppStartControlWorkoutAction>(CompAppIncomingActionType.StartControlWorkout, data);
                case "start":
                    // Cases built with the plain message pass only the action type; whatever
                    // arrives in data is not read.
                    return new CompAppActionMessage(CompAppIncomingActionType.Start);
                case "resume":
                    return new CompAppActionMessage(CompAppIncomingActionType.Resume);
                case "pause":
                    return new CompAppActionMessage(CompAppIncomingActionType.Pause);
                case "stop":
                    return new CompAppActionMessage(CompAppIncomingActionType.Stop);
                case "skipInterval":
                    return new CompAppActionMessage(CompAppIncomingActionType.SkipInterval);
                case "increasePower":
                    return new CompAppActionMessage(CompAppIncomingActionType.IncreasePower);
                case "decreasePower":
                    return new CompAppActionMessage(CompAppIncomingActionType.DecreasePower);
                case "setTargetValue":
                    // Parses an object with a float "value" field.
                    return new CompAppActionMessage<CompAppSetTargetValueAction>(CompAppIncomingActionType.SetTargetValue, data);
                case "resetPower":
                    return new CompAppActionMessage(CompAppIncomingActionType.ResetPower);
                case "createLap":
                    return new CompAppActionMessage(CompAppIncomingActionType.CreateLap);
                case "endWarmup":
                    return new CompAppActionMessage(CompAppIncomingActionType.EndWarmup);
                case "endCooldown":
                    return new CompAppActionMessage(CompAppIncomingActionType.EndCooldown);
                case "toggleGui":
                    return new CompAppActionMessage(CompAppIncomingActionType.ToggleGui);
                case "setCameraModeAutoPanorama":
                    return new CompAppActionMessage(CompAppIncomingActionType.SetCameraModeAutoPanorama);
                case "setCameraModeRearView":
                    return new CompAppActionMessage(CompAppIncomingActionType.SetCameraModeRearView);
                case "setCameraModeFrontView":
                    return new CompAppActionMessage(CompAppIncomingActionType.SetCameraModeFrontView);
                case "closeSummary":
                    return new CompAppActionMessage(CompAppIncomingActionType.CloseSummary);
                case "changePosition":
                    // Parses an object with a double "distance" field.
                    return new CompAppActionMessage<CompAppChangePositionData>(CompAppIncomingActionType.ChangePosition, data);
                case "dialogAction":
                    // CompAppDialogActionData carries a JsonConverter attribute, so its parsing
                    // goes through that converter rather than plain property mapping.
                    return new CompAppActionMessage<CompAppDialogActionData>(CompAppIncomingActionType.DialogAction, data);
                case "takeSnapshot":
                    return new CompAppActionMessage(CompAppIncomingActionType.TakeSnapshot);
                case "toggleSaveFtp":
                    return new CompAppActionMessage(CompAppIncomingActionType.ToggleSaveFtp);
                case "sendKudos":
                    // data is parsed directly into a KudosType value rather than a wrapping
                    // object.
                    return new CompAppActionMessage<KudosType>(CompAppIncomingActionType.SendKudos, data);
                case "selectSnapshots":
                    // Parses an object holding a "snapshots" list of strings.
                    return new CompAppActionMessage<CompAppSelectSnapshots>(CompAppIncomingActionType.SelectSnapshots, data);
                case "rate":
                    // T is int here, so data is parsed into a number rather than a payload object;
                    // SetGearIndex and PacePartnerRemove do the same.
                    return new CompAppActionMessage<int>(CompAppIncomingActionType.Rate, data);
                case "toggleFavourite":
                    return new CompAppActionMessage(CompAppIncomingActionType.ToggleFavourite);
                case "switchControlMode":
                    return new CompAppActionMessage(CompAppIncomingActionType.SwitchControlMode);
                case "setGearIndex":
                    return new CompAppActionMessage<int>(CompAppIncomingActionType.SetGearIndex, data);
                case "pacePartnerAdd":
                    return new CompAppActionMessage(CompAppIncomingActionType.PacePartnerAdd);
                case "pacePartnerRemove":
                    return new CompAppActionMessage<int>(CompAppIncomingActionType.PacePartnerRemove, data);
                case "pacePartnerAdjust":
                    // Parses an object with an integer "id" and a float "wkg".
                    return new CompAppActionMessage<CompAppPacePartnerAdjustAction>(CompAppIncomingActionType.PacePartnerAdjust, data);
                case "pacePartnerGroupIncrease":
                    return new CompAppActionMessage(CompAppIncomingActionType.PacePartnerGroupIncrease);
                case "pacePartnerGroupDecrease":
                    return new CompAppActionMessage(CompAppIncomingActionType.PacePartnerGroupDecrease);
                case "toggleChat":
                    return new CompAppActionMessage(CompAppIncomingActionType.ToggleChat);
                // Without this case a null action would reach default; this case throws
                // ArgumentNullException instead.
                case null:
                    throw new ArgumentNullException("action");
                default:
                    // The rejected name is echoed in the message. For example, "Start" fails here
                    // because matching is case-sensitive.
                    throw new ArgumentException("Unsupported value of parameter action. Value [" + action + "] not supported");
            }
        }
    }
}
