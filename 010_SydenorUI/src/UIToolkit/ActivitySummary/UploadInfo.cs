/*
 * Shows the upload state of a finished activity with a status label, a style class and an optional
 * action button. Set stores the callbacks for showing more details and for retrying, then shows
 * the uploading state. Later calls to Update switch between states and rebind the button to the
 * matching callback.
 */
using System;
using Sydenor.Backend.Activity;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using UnityEngine.UIElements;
using Res = Sydenor.Backend.Translation.I18n;

namespace Sydenor.UI.UIToolkit.ActivitySummary
{
    public class UploadInfo : UitkTemplateScript
    {
        private readonly Button actionButton;
        private readonly Label actionButtonLabel;
        private readonly VisualElement actionButtonIcon;
        private readonly Label stateLabel;
        private readonly VisualElement stateVE;
        
        private ActivityUploadState uploadState;
        private Action showMoreAction;
        private Action reUploadAction;

        /// <summary>
        /// While the upload is running or has not started there is no action, so the button is
        /// hidden.
        /// </summary>
        private bool IsProcessing => uploadState == ActivityUploadState.Uploading ||
                                     uploadState == ActivityUploadState.None;

        public UploadInfo(VisualElement root) : base(root)
        {
            stateVE = root.AssertQ("State");
            stateLabel = stateVE.AssertQ<Label>("Label");
            actionButton = root.AssertQ<Button>("ActionButton");
            actionButtonLabel = actionButton.AssertQ<Label>("Label");
            actionButtonIcon = actionButton.AssertQ("Icon");
        }

        /// <summary>
        /// Must be called before Update reaches Error, Pending or Uploaded, since those states bind
        /// the stored callbacks to the button.
        /// </summary>
        public void Set(Action newShowMoreAction, Action newReUploadAction)
        {
            showMoreAction = newShowMoreAction;
            reUploadAction = newReUploadAction;
            Update(ActivityUploadState.Uploading);
        }

        public void Update(ActivityUploadState newState)
        {
            uploadState = newState;
            
            // Clearing first removes the previous state's class, so only one of loading, error,
            // pending or success stays applied.
            stateVE.ClearClassList();
            actionButton.SetDisplay(!IsProcessing);
            // The icon shows only for Pending and Uploaded, the two states whose button opens more
            // details.
            actionButtonIcon.SetDisplay(uploadState == ActivityUploadState.Uploaded ||
                                        uploadState == ActivityUploadState.Pending);

            // A state not listed here leaves the class list empty and keeps the label's previous
            // text.
            switch (uploadState)
            {
                case ActivityUploadState.Uploading:
                case ActivityUploadState.None:
                    stateVE.EnableInClassList("loading", true);
                    stateLabel.text = Res.Get("ActivitySummaryUploadInProgressLabel");
                    break;
                case ActivityUploadState.Error:
                    stateVE.EnableInClassList("error", true);
                    stateLabel.text = Res.Get("ActivitySummaryUploadErrorLabel");
                    // Error is the only state that binds the retry callback. Button labels are
                    // upper-cased here, not in the translations.
                    actionButtonLabel.text = Res.Get("ActivitySummaryUploadTryAgainButton").ToUpper();
                    actionButton.Clicked(reUploadAction, "upload-info/reupload");
                    break;
                case ActivityUploadState.Pending:
                    stateVE.EnableInClassList("pending", true);
                    stateLabel.text = Res.Get("ActivitySummaryUploadPendingLabel");
                    actionButtonLabel.text = Res.Get("ActivitySummaryUploadRidersPortalButton").ToUpper();
                    actionButton.Clicked(showMoreAction, "upload-info/show-more");
                    break;
                case ActivityUploadState.Uploaded:
                    stateVE.EnableInClassList("success", true);
                    stateLabel.text = Res.Get("ActivitySummaryUploadSuccessLabel");
                    actionButtonLabel.text = Res.Get("ActivitySummaryUploadRidersPortalButton").ToUpper();
                    actionButton.Clicked(showMoreAction, "upload-info/show-more");
                    break;
            }
        }
    }
}
