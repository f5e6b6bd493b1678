/*
 * Presents a dialog that offers to join an ongoing challenge or skip it, and closes with a Result
 * value. The constructor instantiates the dialog asset and fills the title, badge, blurred
 * background, remaining time, racer count, segment progress and experience from the challenge. The
 * monthly flag switches the header text key and the prefix used in the strings passed to the click
 * and timeout handlers. Skip is reached three ways: the skip button, escape, and a ten-second
 * timeout. Only the join button yields JoinChallenge.
 */
using Sydenor.Backend.Challenge.Models;
using Sydenor.Backend.Translation;
using Sydenor.UI.Common.Formatting;
using Sydenor.UI.UIToolkit.Common.Dialogs;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Image;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using System.Linq;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Detail
{
    public class OngoingChallengeDialog : UitkDialog
    {
        public enum Result
        {
            JoinChallenge,
            Skip,
        }

        public override VisualElement Root { get; }

        public override void OnEscape()
        {
            Close(Result.Skip);
        }

        public OngoingChallengeDialog(ChallengeItem challenge, bool monthlyChallenge = false)
        {
            Root = UitkScreensManager.Instance.GetDialogAsset<OngoingChallengeDialog>().Instantiate();
            // This prefix is shared by the join, skip and timeout strings below, so a monthly
            // dialog reports under a separate name.
            var tmpName = monthlyChallenge ? "ongoingmonthlychallengedialog" : "ongoingchallengedialog";

            Root.AssertQ<Label>("TitleLabel").text = I18n.Get(monthlyChallenge ? "OngoingMonthlyChallengeDialogHeader" : "OngoingChallengeDialogHeader");
            Root.AssertQ<RemoteImage>("Badge").Url = challenge.LogoUrl;
            Root.AssertQ<RemoteImage>("Blur").Url = challenge.LogoUrl;

            Root.AssertQ<Label>("ChallengeTitle").text = challenge.Title.ToUpper();

            // The remaining time is DateTo minus the current UTC time, passed through the
            // abbreviation helper into the localized "ends in" text.
            Root.AssertQ<Label>("EndsInLabel").text = I18n.Get("ChallengeTileViewChallengeEndsInLabel", TimeTextHelper.Abbreviate(challenge.DateTo - System.DateTime.UtcNow));
            Root.AssertQ<Label>("JoinedUsersLabel").text = challenge.RacersCount.ToString();
            // Shows finished segments over total segments; for example, 3 of 5 segments finished
            // gives "3/5".
            Root.AssertQ<Label>("ProgressLabel").text = $"{challenge.ChallengeSegments.Count(x => x.Finished)}/{challenge.ChallengeSegments.Count}";
            Root.AssertQ<Label>("XpLabel").text = challenge.Experience.ToString();

            Root.AssertQ<Button>("JoinButton").Clicked(() => Close(Result.JoinChallenge), $"{tmpName}/{challenge.Id}/join/clicked");
            Root.AssertQ<Button>("SkipButton").Clicked(() => Close(Result.Skip), $"{tmpName}/{challenge.Id}/skip/clicked");

            var timeOut = Root.AssertQ<TimeoutElement>("TimeoutElement");
            // When 10 seconds pass with no choice, the dialog closes exactly as if Skip were
            // pressed.
            timeOut.Set(System.TimeSpan.FromSeconds(10), () => Close(Result.Skip), $"{tmpName}/{challenge.Id}/skip/timeout");
            // The countdown is set first and then resumed, so it runs from the moment the dialog
            // is built.
            timeOut.Resume();
        }
    }
}
