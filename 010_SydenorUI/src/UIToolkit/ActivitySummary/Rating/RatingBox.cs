/*
 * Shows star buttons that the user hovers, focuses and clicks to rate, then swaps to a read-only
 * view with a new average, a rating count and full, half or empty stars. SetTotals must supply the
 * earlier average and count before a rating arrives, because SetRatedState folds the new rating
 * into them. SendRating reports the rating through SendRatingAction and then switches views.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sydenor.Backend.Translation;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Unity.VisualScripting;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.ActivitySummary.Rating
{
	public class RatingBox : UitkTemplateScript
	{
	    private readonly VisualElement ratingState;
	    private readonly VisualElement ratedState;
	    private readonly VisualElement interactiveStarsList;
	    private readonly List<Button> stars;

	    public Action<int> SendRatingAction { get; set; }

	    /// <summary>
	    /// Average and count from before the user's rating; if SetTotals is never called both stay
	    /// zero and the shown average equals the user's rating.
	    /// </summary>
	    private float totalRating;
	    private int   totalRatingCount;
	    
		public RatingBox(VisualElement root) : base(root)
		{
		    ratingState = root.AssertQ("RatingInput");
		    ratedState = root.AssertQ("Rated");

		    ratingState.SetDisplay(true);
		    ratedState.SetDisplay(false);
		    
		    interactiveStarsList = root.AssertQ<VisualElement>("InteractiveStarsList");
			stars = interactiveStarsList.Children().OfType<Button>().ToList();
			
			//hover stars behaviour
			for (int i = 0; i < interactiveStarsList.childCount; i++)
			{
				var star = stars[i];
				// Copied each iteration so every lambda keeps its own index instead of sharing the
				// loop variable.
				var currentIndex = i;
				star.RegisterCallback<PointerEnterEvent>((e) => HighlightStars(currentIndex));
				star.RegisterCallback<FocusInEvent>((e) => HighlightStars(currentIndex));
				star.RegisterCallback<PointerLeaveEvent>((e) => ResetStars());
				star.RegisterCallback<FocusOutEvent>((e) => ResetStars());
				// Stars are zero-based in the list, but ratings go out one-based, so the third
				// star sends 3.
				star.clicked += () => SendRating(currentIndex + 1);
			}
		}

		public void SetTotals(float rating, int ratingCount)
		{
			totalRating = rating;
			totalRatingCount = ratingCount;
		}

		public void SetLabels(bool isWorkout)
		{
			if (isWorkout)
			{
				ratingState.AssertQ<Label>("RatingQuestionLabel").text = I18n.Get("RatingScreenRateWorkoutTitle");
				ratedState.AssertQ<Label>("InfoLabel").text = I18n.Get("RatingScreenWorkoutOverallTitle");
			}
			else
			{
				ratingState.AssertQ<Label>("RatingQuestionLabel").text = I18n.Get("RatingScreenRateRouteTitle");
				ratedState.AssertQ<Label>("InfoLabel").text = I18n.Get("RatingScreenRouteOverallTitle");
			}
		}

		public void SendRating(int rating)
		{
			SendRatingAction?.Invoke(rating);
			SetRatedState(rating);
			ShowRatedState();
		}

		private void SetStarsRating(float rating)
		{
			// Truncation gives the number of full stars, and a fraction of at least 0.5 adds one
			// half star: 3.6 gives three full, a half at index 3 and the rest empty.
			var fillIndex = (int) rating;
			var hasHalf = (rating - fillIndex) >= 0.5f;
			var stars = ratedState.AssertQ("StarsList").Children().ToList();

			// Bounded by the interactive star count, so the rated StarsList needs at least that
			// many children; each child loses every class before one of three is set.
			for (int i = 0; i < this.stars.Count; i++)
			{
				stars[i].ClearClassList();

				if (i < fillIndex)
				{
					stars[i].EnableInClassList("star-full", true);
				}
				else if (hasHalf && i == fillIndex)
				{
					stars[i].EnableInClassList("star-half", true);
				}
				else
				{
					stars[i].EnableInClassList("star-empty", true);
				}
			}
		}

		private void SetRatedState(int rating)
		{
			// Rebuilds the sum from the old average and count, then adds one rating: average 4.0
			// over 4 ratings plus a 5 gives 21 / 5 = 4.2, shown as "4.2" and "(5x)".
			var average = (totalRating * totalRatingCount + rating) / (totalRatingCount + 1);
			
			ratedState.AssertQ<Label>("CountLabel").text = $"({totalRatingCount + 1}x)";
			ratedState.AssertQ<Label>("AvgLabel").text = average.ToString("F1");
			SetStarsRating(average);
		}

		private void ShowRatedState()
		{
			ratingState.SetDisplay(false);
			ratedState.SetDisplay(true);
		}

		private void HighlightStars(int starIndex)
		{
			for (int i = 0; i < stars.Count; i++)
			{
				// Stars up to and including this one get the class and later ones lose it, so
				// moving between stars needs no reset first.
				stars[i].EnableInClassList("full", i <= starIndex);
			}
		}

		private void ResetStars()
		{
			foreach (var star in stars)
			{
				star.RemoveFromClassList("full");
			}
		}
		
	}
}
