/*
 * Fills the header of a long-term challenge detail page from the loaded view model: title,
 * expandable description, days, hours and minutes until the end, status tags, registered rider
 * count and stage progress. The tag template is captured from the first child of Tags at
 * construction, and the tags are rebuilt from it on every load. The stored challenge data is used
 * again when the description opens the explanation screen.
 */
using System;
using System.Linq;
using Sydenor.Backend.ContentProvider.Container;
using Sydenor.Backend.LongTermChallenge;
using Sydenor.Backend.LongTermChallenge.Model;
using Sydenor.Backend.Translation;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.UIToolkit.Common.Elements.Tiles.Parts;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Detail.Components;
using Sydenor.UI.UIToolkit.LongTermChallenge;
using UnityEngine.UIElements;
using Design3 = Sydenor.UI.Common.Consts.Colors.Design3;

namespace Sydenor.UI.UIToolkit.Detail
{
public class LongTermChallengeHeader : DetailContainerScript
{
	private readonly VisualElement tags;
	private readonly VisualTreeAsset tagAsset;
	private readonly Label title;
	private readonly DescriptionElement description;
	private readonly VisualElement endsIn;
	private readonly Label endsInDays;
	private readonly Label endsInHours;
	private readonly Label endsInMinutes;
	private readonly Label ridersLabel;
	private readonly Label progressLabel;
	private LongTermChallengeData data;
	public LongTermChallengeHeader(VisualElement root, DetailPageHeaderContainer<LongTermChallengeViewModel> container)
	: this(root)
	{
		InitContainer(container);
	}
	public LongTermChallengeHeader(VisualElement root)
	: base(root)
	{
		RegisterContainerLoaded<DetailPageHeaderContainer<LongTermChallengeViewModel>>(Set);
		tags = root.AssertQ("Tags");
		// The markup's first tag serves only as a template; it is read before Clear removes it, so
		// Tags must hold at least one child.
		tagAsset = tags[0].GetTemplate();
		tags.Clear();
		title = root.AssertQ<Label>("Title");
		description = new DescriptionElement(root.AssertQ("Description"), ShowDescription, true);
		endsIn = root.AssertQ("EndsIn");
		endsInDays = endsIn.AssertQ("Days").AssertQ<Label>("Value");
		endsInHours = endsIn.AssertQ("Hours").AssertQ<Label>("Value");
		endsInMinutes = endsIn.AssertQ("Minutes").AssertQ<Label>("Value");
		ridersLabel = root.AssertQ("JoinedRiders").AssertQ<Label>();
		progressLabel = root.AssertQ("Progress").AssertQ<Label>();
	}
	private void Set(DetailPageHeaderContainer<LongTermChallengeViewModel> container)
	{
		data = container.Data.Data;
		title.text = data.Title.ToUpper();
		description.SetText(data.Description);
		var endsInTimeSpan = data.EndDate - DateTime.UtcNow;
		// A challenge that has already ended hides the countdown. With 2.5 days left, TotalDays
		// floors to 2 and Hours gives 12, the remainder after whole days.
		endsIn.SetDisplay(endsInTimeSpan >= TimeSpan.Zero);
		if (endsInTimeSpan >= TimeSpan.Zero)
		{
			endsInDays.text = Math.Floor(endsInTimeSpan.TotalDays).ToString();
			endsInHours.text = endsInTimeSpan.Hours.ToString();
			endsInMinutes.text = endsInTimeSpan.Minutes.ToString();
		}
		// Cleared on every load so tags do not pile up across reloads.
		tags.Clear();
		// Joined and Done exclude each other: Joined shows only while stages remain, and Done
		// shows once all stages are completed.
		if (data.UserData.HasJoined && !data.UserCompletedAllStages())
		{
			tags.Add(new Tag(tagAsset.CloneTree(), I18n.Get("JoinedTag"), Design3.NonContextual.Eucalyptus.Default, Design3.Text.OnColor, "Images/Vector/icon-yes-bold", Design3.Icon.OnColor).Root);
		}
		if (data.UserCompletedAllStages())
		{
			tags.Add(new Tag(tagAsset.CloneTree(), I18n.Get("DoneTag"), Design3.NonContextual.JonquilYellow.Default, Design3.Text.OnColor, "Images/Vector/icon-yes-bold", Design3.Icon.OnColor).Root);
		}
		ridersLabel.text = data.RegisteredUsersCount.ToString();
		// Counts the user's completed stages against the challenge's total number of stages, for
		// example "3/5".
		progressLabel.text = $"{data.UserData.Stages.Where(x => x.HasCompleted).Count()}/{data.Stages.Count}";
	}
	private void ShowDescription()
	{
		// Ignored until the first load has stored data.
		if (data == null)
		{
			return;
		}
		var screen = Screens.Create<LongTermChallengeExplanationScreen>();
		screen.Set(data.Title, data.Description, data.GetMainReward());
		Screens.Push(screen);
	}
}
}
