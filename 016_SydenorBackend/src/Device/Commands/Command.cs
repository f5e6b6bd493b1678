/*
 * Command pairs a command type with an optional parameter object and an untyped CommandAction
 * callback, which receives a response status and a response object. CommandFactory builds one
 * command per device operation and wraps typed caller callbacks into that untyped form through the
 * InjectCommandAction overloads. The device side can then report any response object, and callers
 * receive it as the type they expect. A null callback stays null, and invoking the command then
 * does nothing.
 */
using System;

namespace Sydenor.Backend.Device.Commands
{
    public sealed class Command
    {
        public CommandType Type { get; }

        public CommandAction Action { get; }

        public object Parameters { get; }

        /// <summary>
        /// The is-pattern fails on null, so a command without parameters returns false and
        /// default(T). SetCrankLength stores a boxed double, so GetTypedParam&lt;double&gt;
        /// succeeds and GetTypedParam&lt;int&gt; fails.
        /// </summary>
        public bool GetTypedParam<T>(out T typedParam)
        {
            if (Parameters is T param)
            {
                typedParam = param;
                return true;
            }

            typedParam = default(T);
            return false;
        }
        public Command(CommandType type, CommandAction action)
            : this(type, null, action)
        {
        }

        public Command(CommandType type, object parameters, CommandAction action)
        {
            Type = type;
            Action = action;
            Parameters = parameters;
        }

        public void InvokeAction(CommandResponseCode responseCode, object responseData = null)
        {
            // Builds a fresh status for every call. The response object is passed through
            // untouched, and the wrapped callback converts it.
            Action?.Invoke(new CommandResponseStatus(Type, responseCode), responseData);
        }

        public void InvokeSuccessAction(object responseData = null)
        {
            Action?.Invoke(new CommandResponseStatus(Type, CommandResponseCode.Success), responseData);
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            var hash = (int)Type;
            hash = (hash * 397) ^ (Action != null ? Action.GetHashCode() : 0);
            hash = (hash * 397) ^ (Parameters != null ? Parameters.GetHashCode() : 0);

            return hash;
        }
    }

    public static class CommandFactory
    {
        public static Command GetBatteryLevel(Action<CommandResponseStatus, int?> action = null)
        {
            return new Command(CommandType.GetBatteryLevel, InjectCommandAction(action));
        }

        public static Command GetCrankLength(Action<CommandResponseStatus, double?> action = null)
        {
            return new Command(CommandType.RequestCrankLength, InjectCommandAction(action));
        }

        public static Command SetCrankLength(double crankLength, Action<CommandResponseStatus> action = null)
        {
            // The crank length travels as a boxed double in Parameters.
            return new Command(CommandType.SetCrankLength, crankLength, InjectCommandAction(action));
        }

        /// <summary>
        /// The response object reaches the caller as int?, and it is null when it is not a boxed
        /// int.
        /// </summary>
        public static Command SetTargetPower(int targetPower, Action<CommandResponseStatus, int?> action = null)
        {
            return new Command(CommandType.SetTargetPower, targetPower, InjectCommandAction(action));
        }

        public static Command StartTraining()
        {
            return new Command(CommandType.StartTraining, InjectCommandAction((Action<CommandResponseStatus>)null));
        }

        public static Command PauseTraining()
        {
            return new Command(CommandType.PauseTraining, InjectCommandAction((Action<CommandResponseStatus>)null));
        }

        public static Command ResumeTraining()
        {
            return new Command(CommandType.ResumeTraining, InjectCommandAction((Action<CommandResponseStatus>)null));
        }

        public static Command StopTraining(Action<CommandResponseStatus> action = null)
        {
            return new Command(CommandType.StopTraining, InjectCommandAction(action));
        }

        public static Command SetSimModeParam(SimModeParameters parameters, Action<CommandResponseStatus, SimModeParameters> action = null)
        {
            return new Command(
                CommandType.SetSimParameters,
                parameters,
                InjectCommandAction(action));
        }

        /// <summary>
        /// No weight value is attached; the command carries only its type.
        /// </summary>
        public static Command SetSystemWeight(Action<CommandResponseStatus> action = null)
        {
            return new Command(CommandType.SetSystemWeight, InjectCommandAction(action));
        }

        public static Command SetTargetGear(TargetGearParameter parameter, Action<CommandResponseStatus, double?> action = null)
        {
            return new Command(CommandType.SetTargetGear, parameter, InjectCommandAction(action));
        }

        public static Command GetCurrentGear(Action<CommandResponseStatus, double?> action = null)
        {
            return new Command(CommandType.GetCurrentGear, InjectCommandAction(action));
        }

        public static Command DisableVirtualGear(Action<CommandResponseStatus> action = null)
        {
            return new Command(CommandType.DisableVirtualGear, InjectCommandAction(action));
        }
        
        public static Command GetCalibrationType(Action<CommandResponseStatus, Calibration.RollDownCalibrationType?> action = null)
        {
            return new Command(CommandType.GetRollDownCalibrationType, InjectCommandAction(action));
        }

        public static Command RequestFtmsControl(Action<CommandResponseStatus> action = null)
        {
            return new Command(CommandType.RequestFtmsControl, InjectCommandAction(action));
        }

        public static Command RequestAntPage(byte[] data, Action<CommandResponseStatus> action = null)
        {
            return new Command(CommandType.RequestAntPage, data, InjectCommandAction(action));
        }

        public static Command SetAuthChallengeResponse(byte[] data, Action<CommandResponseStatus> action = null)
        {
            return new Command(CommandType.SetAuthChallengeResponse, data, InjectCommandAction(action));
        }

        /// <summary>
        /// The untyped overload ignores whatever response data the device reports.
        /// </summary>
        private static CommandAction InjectCommandAction(Action<CommandResponseStatus> action) {
            if (action == null)
                return null;

            return (status, data) => action(status);
        }

        /// <summary>
        /// The as-cast to T? yields null both for null data and for data of another type, and the
        /// original status is kept. A boxed int sent to a double? callback arrives as null with an
        /// unchanged status.
        /// </summary>
        private static CommandAction InjectCommandAction<T>(Action<CommandResponseStatus, T?> action) where T : struct
        {
            if (action == null)
                return null;

            return (status, data) => action(status, data as T?);
        }

        /// <summary>
        /// Unlike the struct overload, this one reports a wrong type: non-null data that is not a T
        /// replaces the status with TypeMismatch for the same command type, and the callback gets
        /// null. Null data passes through with the original status.
        /// </summary>
        private static CommandAction InjectCommandAction<T>(Action<CommandResponseStatus, T> action) where T : class
        {
            if (action == null)
                return null;

            return (status, data) =>
                {
                    var typedData = data as T;

                    if (data != null && typedData == null)
                    {
                        action(new CommandResponseStatus(status.Type, CommandResponseCode.TypeMismatch), default(T));
                        return;
                    }

                    action(status, typedData);
                };
        }
    }
}
