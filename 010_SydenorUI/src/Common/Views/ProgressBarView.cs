/*
 * Draws a horizontal progress bar made of segments laid side by side with gaps. It can show one
 * continuous fraction, or a count of steps where each step is full or empty. Both paths reuse, add
 * or destroy segment views to reach the needed count, set their values and flag a relayout. The
 * relayout then splits the width evenly. Each segment gets its colours when it is created.
 */
using System.Collections.Generic;
using System.Linq;
using NLog;
using Sydenor.UI.Common.Consts;
using static Sydenor.UI.Common.Consts.Colors;
using Sydenor.UI.Common.Views.ProgressSegmentView;
using PeldaRia.Logging;
using PeldaRia.UI;
using UnityEngine;
using Colors = Sydenor.UI.Common.Consts.Colors;

namespace Sydenor.UI.Common.Views
{
	public class ProgressBarView : UIView
	{
		protected virtual float DefaultHeight => 8;
		
		private readonly Color                colorComplete = Colors.Design3.NonContextual.ElectricIndigo.Default;
		private readonly Color                colorIncomplete     = Colors.Design3.NonContextual.DeepIndigo.Default;
		private readonly List<IProgressSegment> segments           = new List<IProgressSegment>();
		private float? customSpacing;

		/// <summary>
		/// Bars wider than 600 px get a default gap of 10 px instead of 4. An explicit Spacing
		/// overrides either value.
		/// </summary>
		private bool Large => Width > 600;
		private float DefaultSpacing => (Large ? 10 : 4);
		public float Spacing
		{
			get => customSpacing ?? DefaultSpacing;
			set => customSpacing = value;
		}
		
		public void TrimHeight()
		{
			Height = DefaultHeight;
			NeedsLayoutChildren = true;
		}
		
		public void Set(float percent)
		{
			// Fraction mode uses a single segment. Any extra segments are destroyed, starting from
			// the end of the list.
			while (segments.Count > 1)
			{
				var segment = segments.Last();
				segments.Remove(segment);
				Object.Destroy((segment as UIRect).gameObject);
			}

			if (segments.Count == 0)
			{
				segments.Add(CreateSegment<ProgressSegmentView.ProgressSegmentView>());
			}
			
			// The fraction is clamped to the range 0 to 1. For example, 1.4 becomes 1 and -0.2
			// becomes 0.
			segments[0].Value = Mathf.Clamp01(percent);
			
			NeedsLayoutChildren = true;
		}
		public void Set(int totalCount, int completedCount) => Set<ProgressSegmentView.ProgressSegmentView>(totalCount, completedCount);
		
		protected List<T> Set<T>(int totalCount, int completedCount) where T : UIRect, IProgressSegment
		{
			// A completed count above the total is logged and then cut down to the total.
			if (completedCount > totalCount) {
				log.Error("Completed units count: {completed} is higher than total units count: {total}!", completedCount, totalCount);
				completedCount = totalCount;
			}
			
			// When totalCount is zero or negative, every segment is removed, and LayoutChildren
			// then returns early.
			while (segments.Count > totalCount)
			{
				var segment = segments.Last();
				segments.Remove(segment);
				Object.Destroy((segment as UIRect).gameObject);
			}
			
			while (segments.Count < totalCount)
			{
				segments.Add(CreateSegment<T>());
			}
			
			for (var i = 0; i < segments.Count; i++)
			{
				// The first completedCount segments are full. For example, total 5 with 2
				// completed gives 1, 1, 0, 0, 0.
				segments[i].Value = (i < completedCount) ? 1 : 0;
			}

			NeedsLayoutChildren = true;
			// Only segments of type T are returned. Segments that an earlier call created as
			// another type stay in the bar but are left out of the list.
			return segments.OfType<T>().ToList();
		}

		protected override void LayoutChildren()
		{
			base.LayoutChildren();
			if (segments.Count == 0) return;
			
			var totalSpacing = Spacing * (segments.Count - 1);
			// Example: width 300, 5 segments and spacing 4 give total spacing 16. Each segment is
			// then (300 - 16) / 5 = 56.8 wide, at x = 0, 60.8, 121.6, and so on.
			var size = (Width - totalSpacing) / segments.Count;

			var xPos = 0f;
			foreach (var uiRect in segments.Cast<UIRect>())
			{
				uiRect.Size = new Vector2(size, Height);
				uiRect.Position = new Vector2(xPos, 0);
				xPos += size + Spacing;
			}
		}

		private T CreateSegment<T>() where T : UIRect, IProgressSegment
		{
			// The name uses the count before the segment is added, which gives segment_0,
			// segment_1 and so on.
			var uiRect = Create<T>(transform, $"segment_{segments.Count}");
			uiRect.BarColorIncomplete = colorIncomplete;
			uiRect.BarColorComplete = colorComplete;
			return uiRect;
		}
	}
}
