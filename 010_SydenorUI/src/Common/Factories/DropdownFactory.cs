/*
 * Creates dropdowns styled like buttons. SetStyle first runs ButtonFactory.SetStyle on the
 * dropdown to get the font size and corner radius, then overrides colours, label layout, the arrow
 * icon and item height. Create registers an OnItemAdded listener so each item added later is
 * styled, takes its height from ButtonFactory.GetHeight, and then styles and sizes the dropdown.
 * Workouts follows the same flow with larger text, a border, tinted item toggles and a background
 * blended from the workout palette.
 */
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Workout.Common;
using PeldaRia.UI;
using PeldaRia.UI.Dropdown;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Sydenor.UI.Common.Factories
{
	public static class DropdownFactory
	{
		public static readonly Vector2 IconSize = new Vector2(10, 8);
		public const float ItemHeight = 30;
		public const float RightInset = 20;
		public const string IconPath = "Images/Design3/arrow-down";

		public static UIDropdown Create(Transform parent, string name, ButtonSize size = ButtonSize.Plain)
		{
			var dropdown = UIRect.Create<UIDropdown>(parent, name);
			// The listener is registered on a freshly created dropdown, so every item added
			// afterwards gets a white background and a centred, wrapped, 16-point black label.
			dropdown.OnItemAdded.AddListener((item) =>
			{
				item.BackgroundColor = Colors.White;
				LabelFactory.SetStyle(item.Label, 16, FontTypeFace.Proportional);
				item.Label.Color = Colors.Black;
				item.Label.Alignment = TextAnchor.MiddleCenter;
				item.Label.HorizontalOverflow = HorizontalWrapMode.Wrap;
				item.Label.VerticalOverflow = VerticalWrapMode.Truncate;
			});
			// Height is set before SetPreferredWidth so the width is computed for the final
			// height.
			dropdown.Height = ButtonFactory.GetHeight(size);
			SetStyle(dropdown);
			dropdown.SetPreferredWidth();
			dropdown.AddComponent<MouseOverPointer>();
			return dropdown;
		}

		public static void SetStyle(UIDropdown dropdown)
		{
			ButtonFactory.SetStyle(dropdown);
			dropdown.BackgroundColor = Colors.Black;
			dropdown.ItemHeight = ItemHeight;
			dropdown.Label.Alignment = TextAnchor.MiddleCenter;
			dropdown.Label.HorizontalOverflow = HorizontalWrapMode.Wrap;
			dropdown.Label.VerticalOverflow = VerticalWrapMode.Truncate;
			dropdown.Icon = Resources.Load<Sprite>(IconPath);
			dropdown.Image.Size = IconSize;
			dropdown.Image.Color = Colors.White50;
			dropdown.RightInset = RightInset;
			dropdown.ItemsView.SetCornerRadius(12);
			dropdown.ItemsView.MaskChildren = true;
		}

		#region Workouts

		public static class Workouts
		{
			public static UIDropdown Create(Transform parent, string name, ButtonSize size = ButtonSize.Plain)
			{
				var dropdown = UIRect.Create<UIDropdown>(parent, name);
				// Unity multiplies each state colour by colorMultiplier. Normal and pressed sit at
				// t = 1/1.24 ≈ 0.806 between workout Black and White, which is the reciprocal of
				// that multiplier.
				var colors = new ColorBlock()
				{
					colorMultiplier = 1.24f,
					highlightedColor = Colors.Workouts.White,
					normalColor = UnityEngine.Color.Lerp(Colors.Workouts.Black, Colors.Workouts.White, 1 / 1.24f),
					selectedColor = Colors.Workouts.White,
					pressedColor = UnityEngine.Color.Lerp(Colors.Workouts.Black, Colors.Workouts.White, 1 / 1.24f),
					disabledColor = Colors.Workouts.Black
				};
				dropdown.OnItemAdded.AddListener((item) =>
				{
					item.BackgroundColor = GetBackgroundColor();
					LabelFactory.SetStyle(item.Label, 24, FontTypeFace.Proportional);
					item.Label.Font = Fonts.Design3.HeadingPro.DoubleExtraBold700;
					item.Label.Color = Colors.White;
					item.Label.VerticalAlignment = VerticalAlignmentOptions.Middle;
					item.Label.HorizontalAlignment = HorizontalAlignmentOptions.Left;
					item.Label.OverflowMode = TextOverflowModes.Truncate;
					item.ToggleComponent.colors = colors;
					item.AddComponent<MouseOverPointer>();
				});
				dropdown.Height = ButtonFactory.GetHeight(size);
				SetStyle(dropdown);
				dropdown.SetPreferredWidth();
				dropdown.AddComponent<MouseOverPointer>();
				return dropdown;
			}

			public static void SetStyle(UIDropdown dropdown)
			{
				// ButtonFactory.SetStyle has to run first. It sets a 16-point font and an
				// unlimited corner radius, which the FontSize of 24 and SetCornerRadius(8) below
				// then replace.
				ButtonFactory.SetStyle(dropdown);
				dropdown.BackgroundColor = GetBackgroundColor();
				dropdown.ItemHeight = 48;
				dropdown.BorderWidth = 1;
				dropdown.BorderColor = Colors.Workouts.White24;
				dropdown.Label.FontSize = 24;
				dropdown.Label.Font = Fonts.Design3.HeadingPro.DoubleExtraBold700;
				dropdown.Label.VerticalAlignment = VerticalAlignmentOptions.Middle;
				dropdown.Label.HorizontalAlignment = HorizontalAlignmentOptions.Left;
				dropdown.Label.OverflowMode = TextOverflowModes.Truncate;
				dropdown.Icon = Resources.Load<Sprite>(DropdownFactory.IconPath);
				dropdown.Image.Size = DropdownFactory.IconSize;
				dropdown.Image.Color = Colors.White;
				// This resolves to the enclosing DropdownFactory.RightInset of 20.
				dropdown.RightInset = RightInset;
				dropdown.SetCornerRadius(8);
				dropdown.ItemsView.SetCornerRadius(8);
				dropdown.ItemsView.MaskChildren = true;
			}

			/// <summary>
			/// Lerp with the alpha of White24 as t gives Background·(1−a) + White·a. This is the
			/// opaque colour of White24 drawn over Background.
			/// </summary>
			private static UnityEngine.Color GetBackgroundColor()
			{
				var c1 = Colors.Workouts.Background;
				var c2 = Colors.Workouts.White;
				var d = Colors.Workouts.White24.a;
				return UnityEngine.Color.Lerp(c1, c2, d);
			}
		}

		#endregion Workouts
	}
}
