/*
 * A toast message element built from a shared template. A ToastStyle, Info by default, supplies
 * the text and icon colours, the icon and the timeout. Show, Hide and the shown checks all
 * delegate to the ToastController held by UIController, which matches toasts either by instance or
 * by Id. Id starts as the message text, so two toasts with the same text count as duplicates
 * unless one Id is changed.
 */
using System;
using PeldaRia.Common;
using Sydenor.UI.Common.Styles;
using Sydenor.UI.UIToolkit.Common.Dialogs;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Toasts
{
    public class Toast : UitkTemplateScript
    {
        private readonly Button closeButton;

        /// <summary>
        /// Used only when neither the Show call nor the toast's Timeout gives a delay.
        /// </summary>
        public static readonly TimeSpan DefaultHideTimeout = TimeSpan.FromSeconds(6);

        public string Id { get; set; }

        /// <summary>
        /// Null falls through to the default. Zero or negative disables auto-hide, because
        /// ScheduleRemove then schedules nothing.
        /// </summary>
        public TimeSpan? Timeout;

        public bool CloseButton
        {
            get => closeButton.GetDisplay();
            // On tvOS the close button stays hidden whatever value is set.
            set => closeButton.SetDisplay(value && !Platform.IsTvOs);
        }

        public bool Shown => UIController.Instance.ToastController.IsShown(this);

        public Toast(string text, ToastStyle style = null) : base(UitkScreensManager.Toast.CloneTree())
        {
            ToastStyle toastStyle = style ?? ToastStyle.Info;
            Timeout = toastStyle.Timeout;

            Root.AddToClassList("toast");

            var messageLabel = Root.AssertQ<Label>("Message");
            messageLabel.style.color = toastStyle.TextColor;
            messageLabel.text = text;

            Id = text;

            var icon = Root.AssertQ<Image>("Icon");
            icon.tintColor = toastStyle.IconColor;
            icon.vectorImage = Resources.Load<VectorImage>(toastStyle.IconPath);

            closeButton = Root.AssertQ<Button>("CloseButton");
            closeButton.clicked += Hide;
            closeButton.SetDisplay(!Platform.IsTvOs);
        }

        public void AddButton(SimpleUitkDialog.ButtonDefinition button)
        {
            Button buttonElement = new Button { text = button.Text.ToUpper() };

            buttonElement.style.marginLeft = 40;
            buttonElement.AddToClassList("small");

            // Any style not listed maps to the "default" class.
            buttonElement.AddToClassList(button.Style switch
            {
                SimpleUitkDialog.ButtonStyle.Highlight => "highlight",
                SimpleUitkDialog.ButtonStyle.Default => "default",
                SimpleUitkDialog.ButtonStyle.Alternative => "alternative",
                SimpleUitkDialog.ButtonStyle.Danger => "danger",
                _ => "default"
            });

            // Action takes precedence. If both are set only Action is wired, and it is invoked
            // with a null argument.
            if (button.Action is not null)
                buttonElement.Clicked(() => button.Action?.Invoke(null));
            else if (button.AsyncAction is not null)
                buttonElement.AsyncClicked(button.AsyncAction);

            Root.AssertQ("Background")!.Add(buttonElement);
            // Moves the close button to the end of its parent's children each time a button is
            // added.
            closeButton.BringToFront();
        }

        public void Show(TimeSpan? hideTimeout = null, bool hideDuplicates = true)
        {
            UIController.Instance.ToastController.ShowToast(this, hideTimeout, hideDuplicates);
        }

        public void Hide()
        {
            UIController.Instance.ToastController.HideToast(this);
        }

        /// <summary>
        /// Hides every shown toast whose Id equals toastId; these are removed at once, without the
        /// fade.
        /// </summary>
        public static void Hide(string toastId)
        {
            UIController.Instance.ToastController.HideToasts(toastId);
        }

        public static bool IsShown(string toastId)
        {
            return UIController.Instance.ToastController.IsShown(toastId);
        }
    }
}
