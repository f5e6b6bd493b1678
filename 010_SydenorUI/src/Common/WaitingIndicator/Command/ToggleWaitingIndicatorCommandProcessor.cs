/*
 * Handles app commands that show or hide a waiting indicator over the top screen. Process checks
 * the command type, finds the top screen and dispatches the command. A show disables the screen's
 * navigation, creates and sets up a new indicator, and adds navigation for its cancel button when
 * a cancel action is given. A hide enables navigation again and destroys the indicator. Both paths
 * share the single indicator field, so a show replaces any indicator that is still up.
 */
using System;
using Sydenor.Backend.Sys.AppCommand.Exception;
using Sydenor.UI.Sys.AppCommand;
using PeldaRia.Logging;
using NLog;
using PeldaRia.UI;
using Sydenor.UI.Common.Navigation;
using Sydenor.UI.Common.Screens;
using Sydenor.UI.Common.ScreenSystem;
using UnityEngine;

namespace Sydenor.UI.Common.WaitingIndicator.Command
{
    public class ToggleWaitingIndicatorCommandProcessor : AppCommandProcessorBase<BaseWaitingIndicatorCommand>
    {
        private static readonly NLog.ILogger Log = SydenorLogger.GetLogger();
        
        private UIWaitingIndicatorView waitingIndicator;

        public override void Process(BaseWaitingIndicatorCommand command)
        {
            if (!IsSupported(command))
            {
                throw new AppCommandNotSupportedException(command, this);
            }
            IScreen topScreen = ScreenSystem.Screens.TopScreen;
            // Without a top screen the command is dropped with a warning. A hide in that case
            // leaves any current indicator in place.
            if (topScreen == null)
            {
                Log.Warn("Unable to process dialog command: No capable screen found!");
                return;
            }

            switch (command)
            {
                case ShowWaitingIndicatorCommand c: ProcessShowCommand(topScreen, c); break;
                case HideWaitingIndicatorCommand c: ProcessHideCommand(topScreen); break;
                default: throw new AppCommandNotSupportedException(command, this);
            }
        }

        private void ProcessShowCommand(IScreen topScreen, ShowWaitingIndicatorCommand showCommand)
        {
            if (waitingIndicator != null)
            {
                // Outdated waiting indicator, recreate.
                ProcessHideCommand(topScreen);
            }

            // If the top screen is not a BaseScreen, the show creates nothing, although any
            // previous indicator has already been destroyed above.
            if (topScreen is BaseScreen screen)
            {
                UINavigationToggler.TryDisableScreenNavigation(screen);
                waitingIndicator = UIRect.Create<UIWaitingIndicatorView>((string)null);
                waitingIndicator.SetTarget(screen);
                waitingIndicator.SetLabel(showCommand.ProgressLabelText);
                waitingIndicator.Scale = Vector3.one;
                // Making the indicator the last sibling draws it above the other children of the
                // same parent.
                waitingIndicator.SetAsLastSibling();
                TryAddNavigation(waitingIndicator, showCommand.CancelAction);
                waitingIndicator.Show(showCommand.CancelAction);
            }
        }

        private void ProcessHideCommand(IScreen topScreen)
        {
            if (topScreen is BaseScreen screen)
            {
                // Navigation is enabled again only for a BaseScreen. The indicator below is
                // destroyed whatever the screen type.
                UINavigationToggler.TryEnableScreenNavigation(screen);
            }

            // A hide with none shown has nothing to destroy.
            if (waitingIndicator != null)
            {
                UnityEngine.Object.Destroy(waitingIndicator.gameObject);
            }
            waitingIndicator = null;
        }

        private static void TryAddNavigation(UIWaitingIndicatorView waitingIndicator, UnityEngine.Events.UnityAction cancelAction)
        {
            // Without a cancel action no navigation component is added, so the indicator has no
            // control that can take focus.
            if (cancelAction == null)
            {
                return;
            }

            UINavigation navigation = waitingIndicator.AddComponent<UINavigation>();

            // The cancel button is the only node, and it becomes the default focus.
            navigation.Default = navigation.Add(waitingIndicator.CancelButton.ButtonComponent);
            navigation.UpdateTopology();
        }
    }
}
