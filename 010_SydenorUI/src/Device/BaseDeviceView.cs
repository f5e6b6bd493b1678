/*
 * Base view for one device row. Initialize creates the icon, the type, name and status labels, the
 * signal icon, the trainer and tire labels and the virtual shifting icon and label. The setters
 * fill these in and then set NeedsLayoutChildren, so the next layout pass places whatever changed;
 * this class assigns no positions itself. Call SetSourceType before SetConnectionStatus, because
 * the status fallback text depends on the stored type.
 */
using System;
using Sydenor.Backend.Device;
using Sydenor.Backend.Device.Trainers;
using Sydenor.Backend.Device.Tire;
using Sydenor.Backend.Translation;
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Common.Factories;
using Sydenor.UI.Common.Styles;
using Sydenor.UI.Device.Extensions;
using PeldaRia.UI;
using UnityEngine;
using UnityEngine.UI;
using Sydenor.UI.Common.ScreenSystem;

namespace Sydenor.UI.Device
{
	public abstract class BaseDeviceView : UIView
	{
		protected const int TrainerLabelWidth = 225;
		protected const int TireLabelWidth = 200;

		protected UILabel nameLabel;
		protected UILabel typeLabel;
		protected UIImage iconImage;
		protected UIImage signalIcon;
		protected UILabel connectionStatusLabel;

		protected UILabel classicTrainerLabel;
		protected UILabel tireSizeLabel;

		/// <summary>
		/// Written only by SetSourceType, and read by SetConnectionStatus to pick the text shown
		/// for a null or unknown status.
		/// </summary>
		protected DeviceSourceType Type;

		protected UIImage virtualShiftingIcon;
		protected UILabel virtualShiftingLabel;

		protected SignalStrength SignalStrength { get; private set; }

		private bool showTrainer;

		protected override void Initialize()
		{
			base.Initialize();

			iconImage = UIRect.Create<UIImage>(transform, "iconImage");
			iconImage.Color = Colors.Design3.Icon.Inactive;

			typeLabel = LabelFactory.Design3.Create(transform, "typeLabel", LabelStyles.Text32ExtraBold, Colors.Design3.Text.Default);
			typeLabel.Alignment = TextAnchor.MiddleLeft;

			nameLabel = LabelFactory.Design3.Create(transform, "nameLabel", LabelStyles.Text24Bold, Colors.Design3.Text.Muted);
			nameLabel.Alignment = TextAnchor.MiddleLeft;

			signalIcon = UIRect.Create<UIImage>(transform, "signalIcon");
			signalIcon.Size = new Vector2(32, 32);
			signalIcon.Color = Colors.Design3.NonContextual.Eucalyptus.Default;
			// Stays hidden until SetSignalStrength receives a strength that passes IsValid.
			signalIcon.Hidden = true;

			connectionStatusLabel = LabelFactory.Design3.Create(transform, "connectionStatusLabel", LabelStyles.Text20Bold, Colors.Design3.NonContextual.Eucalyptus.Default);

			classicTrainerLabel = LabelFactory.Design3.Create(transform, "classicTrainerLabel", LabelStyles.Text24, Colors.Design3.Text.Muted);
			classicTrainerLabel.Alignment = TextAnchor.MiddleLeft;

			tireSizeLabel = LabelFactory.Design3.Create(transform, "tireSizeLabel", LabelStyles.Text24, Colors.Design3.Text.Muted);
			tireSizeLabel.Alignment = TextAnchor.MiddleLeft;

			virtualShiftingLabel = LabelFactory.Design3.Create(transform, "virtualShiftingLabel", LabelStyles.Text20Bold, Colors.Design3.NonContextual.JeansBlue.Default, I18n.Get("CyclingPairedDevicesVirtualShiftingReady"));
			// Hidden until SetVirtualShiftingState is given Ready, On or Off.
			virtualShiftingLabel.Hidden = true;

			virtualShiftingIcon = UIRect.Create<UIImage>(transform, "virtualShiftingIcon");
			virtualShiftingIcon.Sprite = Resources.Load<Sprite>("Images/Design3/icon-handlebars");
			virtualShiftingIcon.Size = new Vector2(32, 32);
			virtualShiftingIcon.Color = Colors.Design3.NonContextual.JeansBlue.Default;
			virtualShiftingIcon.Hidden = true;
		}

		public virtual bool ShowTrainer
		{
			get => showTrainer;
			set
			{
				// The early return on an unchanged value avoids toggling the trainer views and
				// requesting a layout pass for nothing.
				if (value == showTrainer)
				{
					return;
				}

				showTrainer = value;
				// Reads the property after the field is assigned, so the views follow the new
				// value.
				ShowClassicTrainerViews(ShowTrainer);
				NeedsLayoutChildren = true;
			}
		}

		/// <summary>
		/// Empties the name, sets the status to the type-based fallback and passes null to
		/// SetSignalStrength. The stored source type and the trainer label texts are kept.
		/// </summary>
		public virtual void Clear(){
			SetName(null);
			SetConnectionStatus(null);
			SetSignalStrength(null);
		}

		public virtual void SetName(string value)
		{
			// Null becomes an empty string, so the label never shows a null value.
			nameLabel.Text = value ?? "";
		}

		public void SetVirtualShiftingState(VirtualShiftingDisplayState state)
		{
			// Each visible state sets the text and the colour of the icon and the label together.
			// A value not listed leaves both views unchanged, but a layout pass is still
			// requested.
			switch (state)
			{
				case VirtualShiftingDisplayState.Hidden:
					virtualShiftingIcon.Hidden = true;
					virtualShiftingLabel.Hidden = true;
					break;
				case VirtualShiftingDisplayState.Ready:
					virtualShiftingIcon.Hidden = false;
					virtualShiftingLabel.Hidden = false;
					virtualShiftingLabel.Text = I18n.Get("CyclingPairedDevicesVirtualShiftingReady");
					virtualShiftingLabel.Color = Colors.Design3.NonContextual.JeansBlue.Default;
					virtualShiftingIcon.Color = Colors.Design3.NonContextual.JeansBlue.Default;
					break;
				case VirtualShiftingDisplayState.On:
					virtualShiftingIcon.Hidden = false;
					virtualShiftingLabel.Hidden = false;
					virtualShiftingLabel.Text = I18n.Get("CyclingPairedDevicesVirtualShiftingOn");
					virtualShiftingLabel.Color = Colors.Design3.NonContextual.Eucalyptus.Default;
					virtualShiftingIcon.Color = Colors.Design3.NonContextual.Eucalyptus.Default;
					break;
				case VirtualShiftingDisplayState.Off:
					virtualShiftingIcon.Hidden = false;
					virtualShiftingLabel.Hidden = false;
					virtualShiftingLabel.Text = I18n.Get("CyclingPairedDevicesVirtualShiftingOff");
					virtualShiftingLabel.Color = Colors.Design3.Text.Subtle;
					virtualShiftingIcon.Color = Colors.Design3.Text.Subtle;
					break;
			}

			NeedsLayoutChildren = true;
		}

		public virtual void SetConnectionStatus(DeviceConnectionStatus? value)
		{
			switch (value)
			{
				case DeviceConnectionStatus.Connected:
					connectionStatusLabel.Text = I18n.Settings.Get("devicesConnected");
					connectionStatusLabel.Color = Colors.Design3.NonContextual.Eucalyptus.Default;
					break;

				case DeviceConnectionStatus.Connecting:
					connectionStatusLabel.Text = I18n.Settings.Get("devicesConnecting");
					connectionStatusLabel.Color = Colors.Design3.NonContextual.Eucalyptus.Muted;
					break;

				// Only Disconnected and the fallback hide virtual shifting; Connected and
				// Connecting leave its current state as it is.
				case DeviceConnectionStatus.Disconnected:
					connectionStatusLabel.Text = I18n.Settings.Get("devicesDisconnected");
					connectionStatusLabel.Color = Colors.Design3.Text.Subtle;
					SetVirtualShiftingState(VirtualShiftingDisplayState.Hidden);
					break;

				// Null or unknown status: heart rate, power, cadence and remote control sources are labelled optional,
				// while other types show blank text.
				default:
					switch (Type)
					{
						case DeviceSourceType.HeartRate:
						case DeviceSourceType.CyclingPower:
						case DeviceSourceType.CyclingCadence:
						case DeviceSourceType.RemoteControl:
							connectionStatusLabel.Text = I18n.Settings.Get("optional");
							connectionStatusLabel.Color = Colors.Design3.Text.Subtle;
							break;

						default:
							connectionStatusLabel.Text = "";
							break;
					}

					SetVirtualShiftingState(VirtualShiftingDisplayState.Hidden);
					break;
			}

			// Shrinks the label to the new text before layout, so views placed beside it use its
			// real width.
			connectionStatusLabel.TrimSize();
			NeedsLayoutChildren = true;
		}

		public virtual void SetSignalStrength(SignalStrength signalStrength)
		{
			// Stored even when invalid, so the property always holds the last value passed in.
			SignalStrength = signalStrength;

			if (!SignalStrength.IsValid(signalStrength))
			{
				// An invalid strength hides the icon and leaves its previous sprite assigned.
				signalIcon.Hidden = true;
				return;
			}

			signalIcon.Hidden = false;
			signalIcon.Sprite = signalStrength.GetSignalStrengthSprite();
		}

		public virtual void SetSourceType(DeviceSourceType value)
		{
			Type = value;
			var shortName = Type.DisplayName();
			iconImage.Sprite = Resources.Load<Sprite>(value.GetIconPath());
			iconImage.Size = new Vector2(80, 80);

			// Only a remote control gets a fixed 78-unit height with word wrapping, so its longer
			// type name can wrap instead of running past the label.
			if (Type == DeviceSourceType.RemoteControl)
			{
				typeLabel.Height = 78;
				typeLabel.EnableWordWrapping = true;
			}

			typeLabel.Text = shortName;

			NeedsLayoutChildren = true;
		}

		public virtual void SetTrainerData(ClassicTrainerParameters classicTrainer, TireSize tireSize)
		{
			// A null trainer hides the trainer and tire labels but leaves their old text in place.
			if(classicTrainer == null)
			{
				ShowTrainer = false;
				return;
			}

			ShowTrainer = true;

			// For brand "A", name "B" and resistance level 3, the label reads "A B (3)". With a
			// null level, it reads "A B".
			string resistanceLevel = (classicTrainer.ResistanceLevel == null) ? "" : " (" + classicTrainer.ResistanceLevel + ")";

			classicTrainerLabel.Text = classicTrainer.Brand + " " + classicTrainer.Name + resistanceLevel;
			tireSizeLabel.Text = tireSize.Name;
			classicTrainerLabel.TrimSize();
			tireSizeLabel.TrimSize();
		}

		protected virtual void ShowClassicTrainerViews(bool show)
		{
			// These labels are toggled through Active, while the signal and virtual shifting views
			// use Hidden.
			classicTrainerLabel.Active = show;
			tireSizeLabel.Active = show;
		}
	}
}
