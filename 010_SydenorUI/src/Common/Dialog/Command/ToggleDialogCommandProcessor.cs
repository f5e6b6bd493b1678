/*
 * Handles show and hide dialog commands by forwarding them to the topmost screen, provided that
 * screen is a BaseScreen. When it is not, the processor pushes an EmptyScreen, logs a warning and
 * re-runs the same command at the end of the frame from a coroutine on that screen. The pushed
 * screen is kept in a field so that the next hide command can pop it again.
 */
using System;
using System.Collections;
using NLog;
using Sydenor.Backend.Sys.AppCommand;
using Sydenor.Backend.Sys.AppCommand.Exception;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.Common.Screens;
using Sydenor.UI.Sys.AppCommand;
using PeldaRia.Logging;
using PeldaRia.UI;
using UnityEngine;

namespace Sydenor.UI.Common.Dialog.Command
{
    public class ToggleDialogCommandProcessor : AppCommandProcessorBase<DialogCommand>
    {
        private static readonly ILogger Log = SydenorLogger.GetLogger();

        /// <summary>
        /// Holds the most recently pushed placeholder screen. It is cleared by every hide command,
        /// whether or not a screen was pushed.
        /// </summary>
        private EmptyScreen emptyScreen;
        
        public override void Process(DialogCommand command)
        {
            if (!IsSupported(command))
            {
                throw new AppCommandNotSupportedException(command, this);
            }
            
            // The cast yields null both when there is no top screen and when the top screen is not
            // a BaseScreen.
            var topScreen = ScreenSystem.Screens.TopScreen as BaseScreen;
            if (topScreen == null)
            {
                emptyScreen = UIRect.Create<EmptyScreen>();
                ScreenSystem.Screens.Push(emptyScreen);
                Log.Warn("Trying to show legacy dialog over UITK screen, empty screen pushed below.");
                // The retry waits until the end of the frame so that the push has taken effect
                // before the top screen is read again.
                emptyScreen.StartCoroutine(WaitForEndOfFrame(() => Process(command)));

                return;
            }
            
            // This check runs only after a usable top screen is found, so a placeholder screen may
            // already have been pushed for a command that is then dropped here.
            if (command?.Dialog == null)
            {
                Log.Warn("Unable to process dialog command: The dialog to toggle cannot be null!");
                return;
            }
            
            switch (command)
            {
                case ShowDialogCommand showDialogCommand:
                    ShowDialog(showDialogCommand, topScreen);
                    break;
                case HideDialogCommand hideDialogCommand:
                    HideDialog(hideDialogCommand, topScreen);
                    break;
                default:
                    throw new AppCommandNotSupportedException(command, this);
            }
        }
        
        private IEnumerator WaitForEndOfFrame(Action callback)
        {
            yield return new WaitForEndOfFrame();
            callback?.Invoke();
        }

        private void ShowDialog(ShowDialogCommand showDialogCommand, BaseScreen topScreen)
        {
            topScreen.ShowDialog(showDialogCommand.Dialog, showDialogCommand.Completed);
        }
        
        private void HideDialog(HideDialogCommand hideDialogCommand, BaseScreen topScreen)
        {
            topScreen.HideDialog(hideDialogCommand.Dialog, hideDialogCommand.Completed);
            
            // Uses Unity's object truth test, so a placeholder screen that has already been
            // destroyed is not popped.
            if(emptyScreen)
            {
                ScreenSystem.Screens.Pop(emptyScreen, true);
            }
            emptyScreen = null;
        }
    }
}
