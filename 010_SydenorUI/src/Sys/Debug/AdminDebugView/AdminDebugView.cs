/*
 * Builds an on-screen debug overlay for graphics quality and video playback.
 * GraphicsQualityViewController polls the shared quality controller every tenth frame to refresh
 * its label, and turns button clicks into quality-change messages clamped to 0..5.
 * SXPlayerDebugView lays out rows of stat labels, two cache bars, a spinner and two half-width
 * buttons, and its CustomButton splits presses into clicks and long clicks.
 * SXPlayerDebugViewController is added by the view in Awake and wires those button actions. It
 * locates the player once per training or video screen, and on each LateUpdate pushes the player's
 * stats into the view's setters.
 */
using PeldaRia.UI.Controller;
using Sydenor.UI.Sys.GraphicQuality;

using System;

using TMPro;

using PeldaRia.UI;
using Sydenor.UI.Common.Consts;
using PeldaRia.Utils.Clocks;

using UnityEngine;
using UnityEngine.EventSystems;

using Color = UnityEngine.Color;
using Object = UnityEngine.Object;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.Common.VideoPlayer;
using Sydenor.UI.Menu.Settings;
using Sydenor.UI.UIToolkit.Training;
using PeldaRia.Logging;
using PeldaRia.Video.SXPlayer;
using ILogger = NLog.ILogger;

namespace Sydenor.UI.Sys.Debug.AdminDebugView
{
	public class GraphicsQualityViewController
		: ViewController
	{
		private GraphicsQualityView view;

		/// <summary>
		/// Expects a GraphicsQualityView on the same game object and routes its two button actions
		/// to this controller.
		/// </summary>
		protected override void Awake()
		{
			base.Awake();
			this.view = GetComponent<GraphicsQualityView>();
			this.view.LeftButtonClicked = OnLeftButtonClick;
			this.view.RightButtonClicked = OnRightButtonClick;
		}

		private void Update()
		{
			// Polls only on every tenth frame, e.g. frames 10, 20 and 30, so the label can lag a
			// change by up to nine frames.
			if (Time.frameCount % 10 == 0)
				UpdateLevel();
		}

		private void UpdateLevel()
		{
			var c = GraphicsQualityController.SharedInstance;
			if (c == null)
				return;

			// Outside NewQuality mode a dash is shown. Level 5 is shown as the automatic level
			// with an A suffix, e.g. 3A, and other levels as plain numbers.
			if (c.QualityMode == GraphicsQualityController.QualityModeEnum.NewQuality)
			{
				if (c.QualityLevel == 5)
					this.view.SetLevel($"{c.AutoQualityLevel}A");
				else
					this.view.SetLevel($"{c.QualityLevel}");
			}
			else
				this.view.SetLevel("-");
		}

		private void OnLeftButtonClick()
		{
			var c = GraphicsQualityController.SharedInstance;
			// The level is published as a message rather than set directly, and it is clamped at
			// 0, so a click at level 0 publishes 0 again.
			var newValue = Math.Max(0, c.QualityLevel - 1);
			messenger.PublishOnUIThread(new GraphicsQualityChangedMessage(newValue));
		}

		private void OnRightButtonClick()
		{
			// The level is clamped to 5, the level the label shows as automatic. At 4 a click
			// publishes 5, and at 5 it publishes 5 again.
			var maxLevel = 5;
			var c = GraphicsQualityController.SharedInstance;
			var newValue = Math.Min(c.QualityLevel + 1, maxLevel);
			messenger.PublishOnUIThread(new GraphicsQualityChangedMessage(newValue));
		}
	}

	/// <summary>
	/// Compact stats panel. The top row shows hardware, track count and quality; a larger middle
	/// row shows speed, track and gap; the bottom row shows generation, occlusion and fps. Two
	/// cache bars run along the bottom edge, and a spinner replaces everything while SetInitialized
	/// is false.
	/// </summary>
	public class SXPlayerDebugView
		: UIView
	{
		private UILabel hwLabel;
		private UILabel trackCountLabel;
		private UILabel qualityLabel;
		private UILabel generationLabel;
		private UILabel occlusionLabel;
		private UILabel videoFpsLabel;
		private UILabel speedLabel;
		private UILabel trackLabel;
		private UILabel gapLabel;
		private UIProgressBar cacheProgressBar;
		private UIProgressBar targetCacheProgressBar;

		private UIImage loadingView;
		private CustomButton leftButton;
		private CustomButton rightButton;

		private SXPlayerDebugViewController controller;

		/// <summary>
		/// Width of the panel with two columns. FullWidth is used once the track-count column
		/// appears as a third column.
		/// </summary>
		public const float DefaultWidth = 150;
		public const float FullWidth = 180;

		public Action LeftButtonClicked { get; set; }
		public Action LeftButtonLongClicked { get; set; }
		public Action RightButtonClicked { get; set; }
		public Action RightButtonLongClicked { get; set; }

		public SXPlayerDebugViewController Controller
		{ get { return this.controller; } }

		protected override void Awake()
		{
			base.Awake();
			// The view creates its own controller on the same object, and the controller's Awake
			// assigns this view's button actions.
			this.controller = AddComponent<SXPlayerDebugViewController>();
		}

		protected override void Initialize()
		{
			base.Initialize();
			this.Size = new Vector2(DefaultWidth, 64);
			this.BackgroundColor = Colors.Black50;
			this.SetCornerRadius(12f);
			this.MaskChildren = true;

			hwLabel = CreateLabel(14, 10, 14);
			hwLabel.name = nameof(hwLabel);
			hwLabel.VerticalAlignment = VerticalAlignmentOptions.Top;

			trackCountLabel = CreateLabel(14, 10, 14);
			trackCountLabel.name = nameof(trackCountLabel);
			trackCountLabel.VerticalAlignment = VerticalAlignmentOptions.Top;

			qualityLabel = CreateLabel(14, 10, 14);
			qualityLabel.name = nameof(qualityLabel);
			qualityLabel.VerticalAlignment = VerticalAlignmentOptions.Top;

			generationLabel = CreateLabel(14, 10, 14);
			generationLabel.name = nameof(generationLabel);
			generationLabel.VerticalAlignment = VerticalAlignmentOptions.Top;

			occlusionLabel = CreateLabel(14, 10, 14);
			occlusionLabel.name = nameof(occlusionLabel);
			occlusionLabel.VerticalAlignment = VerticalAlignmentOptions.Top;

			videoFpsLabel = CreateLabel(14, 10, 14);
			videoFpsLabel.name = nameof(videoFpsLabel);
			videoFpsLabel.VerticalAlignment = VerticalAlignmentOptions.Top;

			speedLabel = CreateLabel(22, 15, 22);
			speedLabel.name = nameof(speedLabel);

			trackLabel = CreateLabel(20, 15, 20);
			trackLabel.name = nameof(trackLabel);

			gapLabel = CreateLabel(16, 10, 16);
			gapLabel.name = nameof(gapLabel);

			cacheProgressBar = Create<UIProgressBar>(this.transform);
			cacheProgressBar.name = nameof(cacheProgressBar);
			cacheProgressBar.Height = 5;

			targetCacheProgressBar = Create<UIProgressBar>(this.transform);
			targetCacheProgressBar.name = nameof(targetCacheProgressBar);
			targetCacheProgressBar.Height = 2.5f;
			targetCacheProgressBar.BackgroundColor = Color.clear;
			targetCacheProgressBar.FillView.BackgroundColor = Color.magenta;

			this.loadingView = Create<UIImage>(this.transform);
			this.loadingView.name = nameof(loadingView);
			this.loadingView.Sprite = Resources.Load<Sprite>("Images/Design3/icon-button_spinner");
			this.loadingView.RectTransform.pivot = new Vector2(0.5f, 0.5f);
			this.loadingView.PreserveAspect = true;

			this.leftButton = Create<CustomButton>(this.transform);
			this.leftButton.name = nameof(this.leftButton);
			// The delegates are copied from the properties at this point, so assigning
			// LeftButtonClicked or the other actions after Initialize does not reach the buttons.
			this.leftButton.Clicked = LeftButtonClicked;
			this.leftButton.LongClicked = LeftButtonLongClicked;

			this.rightButton = Create<CustomButton>(this.transform);
			this.rightButton.name = nameof(this.rightButton);
			this.rightButton.Clicked = RightButtonClicked;
			this.rightButton.LongClicked = RightButtonLongClicked;

			// Starts with only the spinner visible until the controller reports a rendered frame.
			SetInitialized(false, false);
		}

		/// <summary>
		/// Until value is true, only the spinner shows. The track count, the track label and the
		/// target cache bar also need showTrack, and their visibility sets the width: true,false
		/// gives 150 and true,true gives 180.
		/// </summary>
		public void SetInitialized(bool value, bool showTrack)
		{
			this.hwLabel.Active = value;
			this.trackCountLabel.Active = value && showTrack;
			this.qualityLabel.Active = value;
			this.generationLabel.Active = value;
			this.occlusionLabel.Active = value;
			this.videoFpsLabel.Active = value;
			this.speedLabel.Active = value;
			this.trackLabel.Active = value && showTrack;
			this.gapLabel.Active = value;
			this.cacheProgressBar.Active = value;
			this.targetCacheProgressBar.Active = value && showTrack;
			this.loadingView.Active = !value;

			this.Width = this.trackCountLabel.Active ? FullWidth : DefaultWidth;
		}

		public void SetHardwareAccelerated(bool value)
		{
			hwLabel.Text = "HW:" + (value ? "Y" : "N");
			if (value)
				hwLabel.Color = Colors.White;
			else
				hwLabel.Color = Colors.Orange;
		}

		/// <summary>
		/// Shows e.g. #T:3|2; the part after the bar is left out when maxTrackIndex is null.
		/// </summary>
		public void SetTrackCount(int value, int? maxTrackIndex)
		{
			this.trackCountLabel.Text = $"#T:{value}" +
										(maxTrackIndex.HasValue ? $"|{maxTrackIndex}" : "");
		}

		/// <summary>
		/// Combines the height with the mode, e.g. 720 in auto mode gives 720pA and in manual mode
		/// gives 720pM.
		/// </summary>
		public void SetQuality(int value, bool auto)
		{
			qualityLabel.Text = $"{value}p{(auto ? "A" : "M")}";
		}

		public void SetGeneration(int generation)
		{
			this.generationLabel.Text = $"G:{generation}";
		}

		public void SetOcclusion(bool value, bool supported)
		{
			this.occlusionLabel.Text = $"OC:{(value ? "Y" : "N")}";
			this.occlusionLabel.Color = supported ? Colors.White : Colors.Gray;
		}

		public void SetVideoFps(double value)
		{
			// Shows up to two decimals with trailing zeros dropped, e.g. 29.970 shows 29.97 and
			// 30.0 shows 30.
			this.videoFpsLabel.Text = value.ToString("0.##");
		}

		public void SetSpeed(double value)
		{
			this.speedLabel.Text = value.ToString("0.0");
		}

		/// <summary>
		/// Equal tracks show one number. During a switch it shows current&gt;target, in orange when
		/// moving to a lower number (e.g. 3&gt;1) and in white when moving up (e.g. 1&gt;3).
		/// </summary>
		public void SetTrack(int current, int target)
		{
			if (current == target)
			{
				trackLabel.Text = $"{current}";
				trackLabel.Color = Colors.White;
			}
			else
			{
				if (target < current)
				{
					trackLabel.Text = $"{current}>{target}";
					trackLabel.Color = Colors.Orange;
				}
				else
				{
					trackLabel.Text = $"{current}>{target}";
					trackLabel.Color = Colors.White;
				}
			}
		}

		public void SetGap(double value)
		{
			// From a magnitude of 1000 upward, decimals are dropped to keep the label narrow, e.g.
			// 12.34 shows 12.3 but 1234.2 shows 1234.
			if (Math.Abs(value) < 1000d)
			{
				this.gapLabel.Text = value.ToString("0.0");
			}
			else
			{
				this.gapLabel.Text = value.ToString("0");
			}

			// Any gap beyond 0.05 in either direction is red. With the whole-frame gaps the
			// controller supplies, only 0 stays green.
			if (Math.Abs(value) > 0.05d)
				this.gapLabel.Color = Color.red;
			else
				this.gapLabel.Color = Color.green;
		}

		public void SetCacheValue(float value)
		{
			this.cacheProgressBar.Value = value;
			// An empty cache shows a red background, a full cache a green fill, and anything in
			// between a white fill, e.g. 0.25 draws a quarter-width white bar.
			if (value <= 0f)
			{
				this.cacheProgressBar.BackgroundColor = Color.red;
				this.cacheProgressBar.FillView.BackgroundColor = Color.clear;
			}
			else if (value >= 1f)
			{
				this.cacheProgressBar.BackgroundColor = Color.clear;
				this.cacheProgressBar.FillView.BackgroundColor = Color.green;
			}
			else
			{
				this.cacheProgressBar.BackgroundColor = Color.clear;
				this.cacheProgressBar.FillView.BackgroundColor = Color.white;
			}
		}

		public void SetTargetCacheValue(float value)
		{
			this.targetCacheProgressBar.Value = value;
		}

		protected override void Update()
		{
			base.Update();
			// Turns the spinner 180 degrees per second around z, in the negative direction.
			this.loadingView.transform.Rotate(new Vector3(0, 0, Time.deltaTime * 0.5f * -360), Space.Self);
		}

		protected override void LayoutChildren()
		{
			base.LayoutChildren();

			// The top and middle rows use three columns when the track count is visible and two
			// otherwise, e.g. 60 each at width 180 or 75 each at width 150. In the two-column case
			// the centred track labels are inactive.
			var colCount = this.trackCountLabel.Active ? 3f : 2f;

			hwLabel.Width = this.Width / colCount;
			hwLabel.Height = this.Height;
			hwLabel.Left = 0;
			hwLabel.Top = 1;

			trackCountLabel.Width = this.Width / colCount;
			trackCountLabel.Height = this.Height;
			trackCountLabel.CenterX = this.Width / 2;
			trackCountLabel.Top = 1;

			qualityLabel.Width = this.Width / colCount;
			qualityLabel.Height = this.Height;
			qualityLabel.Right = this.Width;
			qualityLabel.Top = 1;

			speedLabel.Width = this.Width / colCount;
			// The middle row starts at 14 and is Height - 36 tall, e.g. 28 for the 64-high panel.
			speedLabel.Height = this.Height - 36;
			speedLabel.Left = 0;
			speedLabel.Top = 14;

			trackLabel.Width = this.Width / colCount;
			trackLabel.Height = this.Height - 36;
			trackLabel.CenterX = this.Width / 2;
			trackLabel.Top = 14;

			gapLabel.Width = this.Width / colCount;
			gapLabel.Height = this.Height - 36;
			gapLabel.Right = this.Width;
			gapLabel.Top = 14;


			// The bottom row always uses thirds, e.g. 50 each at width 150, placed at Height - 21,
			// which is 43 for the 64-high panel.
			generationLabel.Width = this.Width / 3;
			generationLabel.Height = 14;
			generationLabel.Left = 0;
			generationLabel.Top = this.Height - 21;

			occlusionLabel.Width = this.Width / 3;
			occlusionLabel.Height = 14;
			occlusionLabel.CenterX = this.Width / 2;
			occlusionLabel.Top = this.Height - 21;

			videoFpsLabel.Width = this.Width / 3;
			videoFpsLabel.Height = 14;
			videoFpsLabel.Right = this.Width;
			videoFpsLabel.Top = this.Height - 21;

			this.cacheProgressBar.Width = this.Width;
			this.cacheProgressBar.Left = 0;
			this.cacheProgressBar.Bottom = this.Height;

			this.targetCacheProgressBar.Width = this.Width;
			this.targetCacheProgressBar.Left = 0;
			// The 2.5-high target bar shares the 5-high main bar's top edge, so it overlays the
			// upper half as a magenta strip.
			this.targetCacheProgressBar.Top = this.cacheProgressBar.Top;

			this.loadingView.Size = new Vector2(this.Width, this.Height / 2f);
			this.loadingView.Position = this.Size / 2f;

			// The two buttons split the panel into left and right halves over its full height.
			leftButton.Size = new Vector2(this.Width / 2, this.Height);
			leftButton.Left = 0;
			leftButton.CenterY = this.Height / 2;

			rightButton.Size = new Vector2(this.Width / 2, this.Height);
			rightButton.Right = this.Width;
			rightButton.CenterY = this.Height / 2;
		}

		/// <summary>
		/// Labels auto-size between the minimum and maximum font size and overflow instead of
		/// wrapping, using a monospaced font chosen for the starting size.
		/// </summary>
		private UILabel CreateLabel(float fontSize, float fontSizeMin, float FontSizeMax)
		{
			var l = Create<UILabel>(this.transform);
			l.HorizontalAlignment = HorizontalAlignmentOptions.Center;
			l.VerticalAlignment = VerticalAlignmentOptions.Geometry;
			l.Color = Colors.White;
			l.FontSize = fontSize;
			l.FontSizeMin = fontSizeMin;
			l.FontSizeMax = FontSizeMax;
			l.Font = Fonts.GetFont((int) l.FontSize, FontTypeFace.Monospaced);
			l.EnableAutoSizing = true;
			l.EnableWordWrapping = false;
			l.OverflowMode = TextOverflowModes.Overflow;
			return l;
		}

		private class CustomButton
			: UIView,
				IPointerDownHandler,
				IPointerUpHandler,
				IPointerExitHandler
		{
			public Action Clicked { get; set; }
			public Action LongClicked { get; set; }

			/// <summary>
			/// The default of zero marks that no press is in progress; OnPointerUp and
			/// OnPointerExit reset it.
			/// </summary>
			private TimeSpan downTimestamp;

			public void OnPointerDown(PointerEventData eventData)
			{
				downTimestamp = Clock.Now;
			}

			public void OnPointerUp(PointerEventData eventData)
			{
				// A release with no tracked press, e.g. after the pointer left the button, fires
				// nothing. Otherwise a press under one second (e.g. 0.4 s) is a click, and one
				// second or more is a long click.
				if (downTimestamp != default(TimeSpan))
				{
					if (Clock.SecondsSince(downTimestamp) < 1d)
						this.Clicked?.Invoke();
					else
						this.LongClicked?.Invoke();
				}
				downTimestamp = default(TimeSpan);
			}

			public void OnPointerExit(PointerEventData eventData)
			{
				downTimestamp = default(TimeSpan);
			}
		}
	}

	/// <summary>
	/// Feeds the view from the player found by GetAvrPlayer. UpdateStats does nothing while the
	/// player field is null, and only GetAvrPlayer assigns it.
	/// </summary>
	public class SXPlayerDebugViewController
		: ViewController
	{
		private SXPlayerDebugView view;
		/// <summary>
		/// Allows one search per entry into a training or video screen, and is reset whenever no
		/// such screen exists.
		/// </summary>
		private bool tryFindPlayer = true;
		private ScreenStack screensStack;
		private AvrPlayer player;
		
		private static readonly ILogger Log = SydenorLogger.GetLogger();
		
		protected override void Awake()
		{
			base.Awake();
			this.view = GetComponent<SXPlayerDebugView>();
			this.view.LeftButtonClicked = OnLeftButtonClick;
			this.view.LeftButtonLongClicked = OnLeftButtonLongClick;
			this.view.RightButtonClicked = OnRightButtonClick;
			this.view.RightButtonLongClicked = OnRightButtonLongClick;
			this.screensStack = UIController.Instance.ScreenStack;
		}

		public AvrPlayer GetAvrPlayer()
		{
			// A player already found is returned at once, without checking that its screen still
			// exists.
			if (player != null)
				return player;

			if (!IsScreenWithVideoCreated())
			{
				tryFindPlayer = true; // We need to set tryFind to true when we enter the training/video screen again.
				return null;
			}

			// After a failed search this returns null until the screens close and reopen, so
			// GameObject.Find is not repeated on every call.
			if (!tryFindPlayer)
				return null;

			tryFindPlayer = false;

			Log.Info("Searching for video game object...");
			// Looks for an object named Video, then VideoPlayer, and takes the first AvrPlayer
			// among its children, inactive ones included.
			GameObject gameObject = GameObject.Find("Video");
			if (gameObject == null)
				gameObject = GameObject.Find("VideoPlayer");
			
			if (gameObject == null)
				return null;
			
			player = gameObject.GetComponentInChildren<AvrPlayer>(true);
			return player;
		}

		private void LateUpdate()
		{
			UpdateStats();		
		}

		private void UpdateStats()
		{
			if (player == null)
				return;

			var showTrack = player.TrackCount > 1;

			// Visibility updates every frame, so the spinner and track columns react at once,
			// while the numeric stats below update only every second frame.
			this.view.SetInitialized(player.IsFrameRendered, showTrack);
			if (Time.frameCount % 2 != 0) // slow down updates of stats
				return;

			// Shows a 1-based number when the index is in range and the track count otherwise,
			// e.g. with TrackCount 3, MaxTrackIndex 1 gives 2 and MaxTrackIndex 5 gives 3.
			int? maxTrackIndex = player.MaxTrackIndex < player.TrackCount ? GetTrackNumber(player.MaxTrackIndex) : player.TrackCount;

			this.view.SetHardwareAccelerated(player.IsHardwareAccelerated);
			this.view.SetTrackCount(player.TrackCount, maxTrackIndex);
			this.view.SetQuality(player.FrameSize.y, player.UpdateQualityMode == AvrPlayerUpdateQualityMode.AbrAuto);
			// Occlusion is drawn grey unless the Gen2 shader variant is in use.
			var shaderGeneration2 = player.ShaderVariant == SXPlayerShaderVariant.Gen2;
			this.view.SetGeneration(shaderGeneration2 ? 2 : 1);
			this.view.SetOcclusion(player.UseOcclusion, shaderGeneration2);
			this.view.SetVideoFps(player.FrameRate);
			this.view.SetSpeed(player.PlaybackSpeed);
			this.view.SetTrack(GetTrackNumber(player.CurrentTrackIndex), GetTrackNumber(player.TargetTrackIndex));
			this.view.SetGap(GetGap());
			this.view.SetCacheValue(GetCacheValue());
			this.view.SetTargetCacheValue(GetTargetCacheValue());
		}
		
		
		private bool IsScreenWithVideoCreated()
			=> this.screensStack?.GetScreen<IScreen>(s => s is TrainingScreen || s is VideoPlayerScreen) != null;

		private float GetCacheValue()
		{
			if (player == null)
				return 0f;

			// Fraction of the packet cache that is filled, e.g. 30 of 120 gives 0.25. A capacity
			// of 0 returns 0 instead of dividing.
			return player.PacketCacheCapacity > 0
				? (float) player.CachedPacketCount / player.PacketCacheCapacity
				: 0f;
		}

		private float GetTargetCacheValue()
		{
			// Both helpers return 0 when there is no target track or it equals the current track,
			// so the magenta bar stays empty unless the target differs from the current track.
			var targetTrackCachedPacketCount = GetTargetTrackCachedPacketCount();
			var targetTrackPacketCacheCapacity = GetTargetTrackPacketCacheCapacity();
			return targetTrackPacketCacheCapacity > 0
				? (float) targetTrackCachedPacketCount / targetTrackPacketCacheCapacity
				: 0f;
		}

		private double GetGap()
		{
			if (player == null)
				return 0;

			var currentFrame = player.CurrentFrame;
			// int.MinValue in either frame means there is no frame number, and the gap is then 0.
			// Otherwise, e.g. target 120 and current 118 give 2.
			if (currentFrame == int.MinValue)
				return 0;

			var targetFrame = player.TargetFrame;
			if (targetFrame == int.MinValue)
				return 0;

			return targetFrame - currentFrame;
		}

		private int GetTargetTrackCachedPacketCount()
		{
			if (player.TargetTrack == null || player.TargetTrack == player.CurrentTrack)
				return 0;

			return player.TargetTrack.CachedPacketCount;
		}

		private int GetTargetTrackPacketCacheCapacity()
		{
			if (player.TargetTrack == null || player.TargetTrack == player.CurrentTrack)
				return 0;

			return player.TargetTrack.PacketCacheCapacity;
		}

		private int GetTrackNumber(int trackIndex)
		{
			// Turns a 0-based index into a display number, e.g. 0 gives 1, while negative indices
			// pass through unchanged.
			return trackIndex < 0 ? trackIndex : trackIndex + 1;
		}

		private void OnLeftButtonClick()
		{
			// A short click steps quality down on the left or up on the right; a long click on
			// either side toggles the quality mode.
			player?.DecreaseQuality();
		}

		private void OnLeftButtonLongClick()
		{
			ToggleQualityMode();
		}

		private void OnRightButtonClick()
		{
			player?.IncreaseQuality();
		}

		private void OnRightButtonLongClick()
		{
			ToggleQualityMode();
		}

		/// <summary>
		/// Switches between AbrAuto and ManualFixed; any other mode becomes AbrAuto.
		/// </summary>
		private void ToggleQualityMode()
		{
			if (player == null)
				return;

			player.UpdateQualityMode = player.UpdateQualityMode == AvrPlayerUpdateQualityMode.AbrAuto
				? AvrPlayerUpdateQualityMode.ManualFixed
				: AvrPlayerUpdateQualityMode.AbrAuto;
		}
	}
}
