using Sydenor.UI.Common.Consts;
using PeldaRia.UI;
using PeldaRia.UI.Controller;
using PeldaRia.Utils.Units;
using static Sydenor.Backend.Utils.Units;
using TMPro;
using UnityEngine;

namespace Sydenor.UI.Sys.Debug.AdminDebugView
{
	/// <summary>
	/// Compact 170x64 widget: memory on top, jitter and peak in the middle, GC and lag counts at
	/// the bottom.
	/// </summary>
	public class LagsDebugView : UIView
	{
		private UILabel memoryLabel;
		private UILabel gpuMemoryLabel;
		private UILabel jitterLabel;
		private UILabel peakLabel;
		private UILabel gcLabel;
		private UILabel lagsLabel;
		private LagsDebugViewController controller;
		private BorderFlash borderFlash;

		// Cached values so a label is only rebuilt (and its mesh regenerated) when the
		// value it shows actually changes - the controller refreshes a few times per second.
		private long lastMemoryBytes = long.MinValue;
		/// <summary>
		/// Sentinels that no real value equals, so the first Set call always writes the label.
		/// </summary>
		private long lastGpuMemoryBytes = long.MinValue;
		private double lastJitterMs = double.MinValue;
		private double lastPeakMs = double.MinValue;
		private int lastGcCount = int.MinValue;
		private int lastLagsCount = int.MinValue;

		public LagsDebugViewController Controller => controller;

		protected override void Awake()
		{
			base.Awake();

			controller = AddComponent<LagsDebugViewController>();
		}

		protected override void Initialize()
		{
			base.Initialize();

			Size = new Vector2(170, 64);
			BackgroundColor = Colors.Black64;
			SetCornerRadius(12);
			MaskChildren = true;

			borderFlash = new BorderFlash(this);

			// Memory usage and its GPU counterpart sit at the top, above jitter and peak.
			memoryLabel = CreateLabel(fontSize: 16, fontSizeMin: 10, fontSizeMax: 16);
			memoryLabel.name = "memoryLabel";
			memoryLabel.VerticalAlignment = VerticalAlignmentOptions.Top;

			gpuMemoryLabel = CreateLabel(fontSize: 16, fontSizeMin: 10, fontSizeMax: 16);
			gpuMemoryLabel.name = "gpuMemoryLabel";
			gpuMemoryLabel.VerticalAlignment = VerticalAlignmentOptions.Top;

			jitterLabel = CreateLabel(fontSize: 22, fontSizeMin: 15, fontSizeMax: 22);
			jitterLabel.name = "jitterLabel";

			peakLabel = CreateLabel(fontSize: 22, fontSizeMin: 15, fontSizeMax: 22);
			peakLabel.name = "peakLabel";

			gcLabel = CreateLabel(fontSize: 16, fontSizeMin: 10, fontSizeMax: 16);
			gcLabel.name = "gcLabel";
			gcLabel.VerticalAlignment = VerticalAlignmentOptions.Top;

			lagsLabel = CreateLabel(fontSize: 16, fontSizeMin: 10, fontSizeMax: 16);
			lagsLabel.name = "lagsLabel";
			lagsLabel.VerticalAlignment = VerticalAlignmentOptions.Top;
		}

		/// <summary>
		/// Updates the allocated memory usage.
		/// </summary>
		public void SetMemory(long bytes)
		{
			if (bytes == lastMemoryBytes)
			{
				return;
			}

			lastMemoryBytes = bytes;
			double megabytes = UnitConverter.ConvertInformation(bytes, Unit.B, Unit.MB);
			string value = MegabytesFormatter.FormatValue(megabytes);
			memoryLabel.Text = "A:" + value;
		}

		/// <summary>
		/// Updates GPU memory usage - driver on the right.
		/// </summary>
		public void SetGpuMemory(long bytes)
		{
			if (bytes == lastGpuMemoryBytes)
			{
				return;
			}

			lastGpuMemoryBytes = bytes;
			double megabytes = UnitConverter.ConvertInformation(bytes, Unit.B, Unit.MB);
			string value = MegabytesFormatter.FormatValue(megabytes);
			gpuMemoryLabel.Text = "G:" + value;
		}

		/// <summary>
		/// Updates the smoothed frame-pacing jitter indicator in milliseconds.
		/// </summary>
		public void SetJitter(double value)
		{
			// Compared after rounding so changes below 0.1 ms do not rebuild the label.
			double rounded = System.Math.Round(value, 1);
			if (rounded == lastJitterMs)
			{
				return;
			}

			lastJitterMs = rounded;
			jitterLabel.Text = rounded.ToString("0.0");
		}

		/// <summary>
		/// Updates the peak frame time within the peak window in milliseconds.
		/// </summary>
		public void SetPeak(double value)
		{
			double rounded = System.Math.Round(value, 1);
			if (rounded == lastPeakMs)
			{
				return;
			}

			lastPeakMs = rounded;
			peakLabel.Text = rounded.ToString("0.0");
		}

		/// <summary>
		/// Updates the GC collection count.
		/// </summary>
		public void SetGcCount(int count)
		{
			if (count == lastGcCount)
			{
				return;
			}

			lastGcCount = count;
			gcLabel.Text = "GC:" + count;
		}

		/// <summary>
		/// Updates the workout lags counter, or shows a dash when there is no workout.
		/// </summary>
		public void SetLags(int? count)
		{
			// No workout is encoded as -1, which real counts never reach, so switching to or from
			// "no workout" still updates the label.
			int value = count ?? -1;
			if (value == lastLagsCount)
			{
				return;
			}

			lastLagsCount = value;
			lagsLabel.Text = value >= 0 ? "LAG:" + value : "LAG:-";
		}

		/// <summary>
		/// Triggers a brief fading red border around the widget.
		/// </summary>
		public void FlashLag()
		{
			borderFlash.Trigger();
		}

		protected override void Update()
		{
			base.Update();

			// Unscaled time keeps the flash fading while the game is paused or time-scaled.
			borderFlash.Update(Time.unscaledDeltaTime);
		}

		protected override void LayoutChildren()
		{
			base.LayoutChildren();

			float columnWidth = Width / 2f;

			// Memory usage on the top-left, its GPU counterpart on the top-right.
			memoryLabel.Width = columnWidth;
			memoryLabel.Height = Height;
			memoryLabel.Left = 0;
			memoryLabel.Top = 3;

			gpuMemoryLabel.Width = columnWidth;
			gpuMemoryLabel.Height = Height;
			gpuMemoryLabel.Right = Width;
			gpuMemoryLabel.Top = 3;

			// Jitter on the middle-left, peak on the middle-right.
			jitterLabel.Width = columnWidth;
			// Middle labels start at 18 and leave 36 px total, for the top and bottom rows.
			jitterLabel.Height = Height - 36;
			jitterLabel.Left = 0;
			jitterLabel.Top = 18;

			peakLabel.Width = columnWidth;
			peakLabel.Height = Height - 36;
			peakLabel.Right = Width;
			peakLabel.Top = 18;

			// GC count on the bottom-left, lags count on the bottom-right.
			gcLabel.Width = columnWidth;
			gcLabel.Height = 16;
			gcLabel.Left = 0;
			// Bottom row sits 18 px above the bottom edge with a height of 16.
			gcLabel.Top = Height - 18;

			lagsLabel.Width = columnWidth;
			lagsLabel.Height = 16;
			lagsLabel.Right = Width;
			lagsLabel.Top = Height - 18;
		}

		private UILabel CreateLabel(float fontSize, float fontSizeMin, float fontSizeMax)
		{
			UILabel label = Create<UILabel>(transform);
			label.HorizontalAlignment = HorizontalAlignmentOptions.Center;
			label.VerticalAlignment = VerticalAlignmentOptions.Geometry;
			label.Color = Colors.White;
			label.FontSize = fontSize;
			label.FontSizeMin = fontSizeMin;
			label.FontSizeMax = fontSizeMax;
			// Font is picked by the starting size; auto-sizing then scales within the min and max.
			label.Font = Fonts.GetFont((int)label.FontSize, FontTypeFace.Monospaced);
			label.EnableAutoSizing = true;
			label.EnableWordWrapping = false;
			label.OverflowMode = TextOverflowModes.Overflow;

			return label;
		}
	}
}
