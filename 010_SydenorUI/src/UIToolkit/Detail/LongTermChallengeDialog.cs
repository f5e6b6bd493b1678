/*
 * Builds a modal that invites the user to a long-term challenge, or confirms that they have
 * joined, and closes with JoinChallenge or Skip. All labels and the image are filled once in the
 * constructor from the challenge data. The joined flag switches the title, description and
 * skip-button text. Escape counts as Skip.
 */
using System;
using Sydenor.Backend.LongTermChallenge.Model;
using Sydenor.Backend.Translation;
using Sydenor.UI.Common.Formatting;
using Sydenor.UI.UIToolkit.Common.Dialogs;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Image;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Detail
{
public class LongTermChallengeDialog : UitkDialog
{
	public enum Result
	{
		JoinChallenge,
		Skip
	}
	public override VisualElement Root { get; }
	public override void OnEscape() => Close(Result.Skip);
	public LongTermChallengeDialog(LongTermChallengeData challenge, bool joined)
	{
		Root = UitkScreensManager.Instance.GetDialogAsset<LongTermChallengeDialog>().Instantiate();
		Root.AssertQ<Label>("TitleLabel").text = joined ? I18n.Get("LongTermChallengeDialogJoinedTitle") : I18n.Get("LongTermChallengeDialogTitle");
		// Passing null hides the description, so it appears only for users who have joined.
		Root.AssertQ<Label>("Description").SetTextOrHide(joined ? I18n.Get("LongTermChallengeDialogJoinedDescription") : null);
		Root.AssertQ<Label>("ChallengeTitle").text = challenge.Title.ToUpper();
		Root.AssertQ<RemoteImage>("Image").Url = challenge.ImageUrl;
		// Time left is measured from the current UTC time to EndDate.
		Root.AssertQ<Label>("EndsInLabel").text = I18n.Get("ChallengeTileViewChallengeEndsInLabel", TimeTextHelper.Abbreviate(challenge.EndDate - DateTime.UtcNow));
		Root.AssertQ<Label>("JoinedUsersLabel").text = challenge.RegisteredUsersCount.ToString();
		Root.AssertQ<Button>("JoinButton").Clicked(() => Close(Result.JoinChallenge));
		var skipButton = Root.AssertQ<Button>("SkipButton");
		skipButton.Clicked(() => Close(Result.Skip));
		skipButton.text = joined? I18n.Get("LongTermChallengeDialogRideAnywayButton").ToUpper() : I18n.Get("LongTermChallengeDialogSkipButton").ToUpper();
		// For users who have not joined, the dialog closes itself as Skip after 10 seconds.
		if (!joined)
		{
			var timeoutElement = Root.AssertQ<TimeoutElement>("TimeoutElement");
			timeoutElement.Set(TimeSpan.FromSeconds(10), () => Close(Result.Skip));
			timeoutElement.Resume();
		}
	}
}
}
