/*
 * Shows a dialog from its asset with a single start button, which closes the dialog and then runs
 * the start callback given to the constructor; a null callback only closes it.
 */
using System;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Common.Dialogs
{
    public class StartWorkoutDialog : UitkDialog
    {
        public override VisualElement Root { get; }

        public StartWorkoutDialog(Action startWorkout)
        {
            Root = UitkScreensManager.Instance.GetDialogAsset<StartWorkoutDialog>().CloneTree();

            var startButton = Root.AssertQ<Button>("StartButton");

            startButton.Clicked(() => CloseAnd(startWorkout));
        }

        private void CloseAnd(Action action)
        {
            Close();
            action?.Invoke();
        }
    }
}
