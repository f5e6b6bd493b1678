/*
 * Places stage markers on a StagesProgressView track. Each stage gets a numbered icon and a
 * position fraction computed from its unlock date, measured between the first and last stages'
 * unlock dates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sydenor.UI.Common.Progress;
using Sydenor.UI.Common;
using Sydenor.Backend.LongTermChallenge;
using Sydenor.Backend.LongTermChallenge.Model;
using PeldaRia.UI;
using UnityEngine;
using PeldaRia.Utils;

namespace Sydenor.UI.LongTermChallenge.Tiles.Widgets
{
	public class LongTermChallengeProgressView : StagesProgressView
	{
		public void SetStages(List<LongTermChallengeStageData> stages) {
			
			if (stages.IsNullOrEmpty())
			{
				return;
			}
			
			var firstStage = stages.FirstOrDefault();
			DateTime? challengeStartTime = firstStage?.UnlockDate;

			var lastStage = stages.LastOrDefault();
			DateTime? challengeEndTime = lastStage?.UnlockDate;
			
			if (challengeStartTime == null || challengeEndTime == null)
			{
				return;
			}
			
			var totalDurationInSeconds = challengeEndTime.Value.Subtract(challengeStartTime.Value).TotalSeconds;

			// A zero or negative span returns before ClearStages, which avoids dividing by zero
			// and leaves the previous markers in place.
			if (totalDurationInSeconds <= 0)
			{
				return;
			}
			
			ClearStages();
			
			for (int stageIndex = 0; stageIndex < stages.Count; stageIndex++) {
				var stageImage = UIRect.Create<UICachedImageView>(transform);
				stageImage.Sprite = Resources.Load<Sprite>($"Images/Design3/LongTermChallenge/Stages/stage-{stageIndex + 1}");
				stageImage.Size = new Vector2(24, 24);
				stageImages.Add(stageImage);

				// The position is the fraction of the span elapsed at unlock. For example, unlock
				// days 0, 10 and 30 give 0, about 0.333, and 1.
				stagePositions.Add((float)(stages[stageIndex].UnlockDate.Value.Subtract(challengeStartTime.Value).TotalSeconds / totalDurationInSeconds));
			}
		}
	}
}
