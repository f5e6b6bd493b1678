/*
 * Builds and styles buttons in three families: top-level methods that make pill-shaped buttons
 * sized by ButtonSize, Workouts, which looks up radius, insets, font and height per size and has
 * its own ButtonStyle enum, and Design3, which reads everything from a Styles.ButtonStyle object.
 * The single-colour helpers (CreateWhite through CreateBlack25) each call Create and then
 * overwrite the background and label colours. Create runs a fixed sequence: make the rect, set the
 * minimum width and height, apply the font and corner radius, fill in text and icon, size the
 * width by style, and attach MouseOverPointer. SetStyle and GetHeight are public, so other
 * factories such as DropdownFactory reuse the same font, radius and height rules.
 */
using Sydenor.UI.Common.Buttons;
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Common.Styles;
using Sydenor.UI.Sys.RemoteAnalytics;
using Sydenor.UI.Workout.Common;
using PeldaRia.UI;
using System;
using System.Threading.Tasks;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Sydenor.UI.Common.Factories
{
	public static class ButtonFactory
	{
		/// <summary>
		/// Heights returned by GetHeight for each ButtonSize. SmallHeight (24) is also used as a
		/// horizontal inset in CreateOnBoardingSecondary and in Workouts.GetInsets.
		/// </summary>
		public const float SmallHeight = 24;
		public const float PlainHeight = 44;
		public const float LargeHeight = 90;
		/// <summary>
		/// Assigned as MinWidth on buttons from Create and CreateWithBorder, before their width is
		/// computed.
		/// </summary>
		public const float MinWidth = 148;
		public const float SmallWidth = 48;

		public static UIButton CreateWhite(Transform parent, string text, Sprite icon = null, ButtonSize size = ButtonSize.Plain, ButtonStyle style = ButtonStyle.Plain)
		{
			var button = Create(parent, text, icon, size, style);
			button.BackgroundColor = Colors.White;
			button.Label.Color = Colors.Black;
			return button;
		}

		public static UIButton CreateBlue(Transform parent, string text, Sprite icon = null, ButtonSize size = ButtonSize.Plain, ButtonStyle style = ButtonStyle.Plain)
		{
			var button = Create(parent, text, icon, size, style);
			button.BackgroundColor = Colors.Blue;
			button.Label.Color = Colors.White;
			return button;
		}

		public static UIButton CreateGreen(Transform parent, string text, Sprite icon = null, ButtonSize size = ButtonSize.Plain, ButtonStyle style = ButtonStyle.Plain)
		{
			var button = Create(parent, text, icon, size, style);
			button.BackgroundColor = Colors.Green;
			button.Label.Color = Colors.White;
			return button;
		}

		public static UIButton CreateTransparent(Transform parent, string text, Sprite icon = null, ButtonSize size = ButtonSize.Plain, ButtonStyle style = ButtonStyle.Plain)
		{
			var button = Create(parent, text, icon, size, style);
			button.BackgroundColor = Colors.Clear;
			button.Label.Color = Colors.White60;
			return button;
		}

		public static UIButton CreateOrange(Transform parent, string text, Sprite icon = null, ButtonSize size = ButtonSize.Plain, ButtonStyle style = ButtonStyle.Plain)
		{
			var button = Create(parent, text, icon, size, style);
			button.BackgroundColor = Colors.Orange;
			button.Label.Color = Colors.White;
			return button;
		}

		public static UIButton CreateBlack(Transform parent, string text, Sprite icon = null, ButtonSize size = ButtonSize.Plain, ButtonStyle style = ButtonStyle.Plain)
		{
			// The background is left white, and the Button's ColorBlock supplies the per-state
			// tints: black at rest and when pressed, blue when highlighted or selected, and gray
			// when disabled, with a 0.1 s fade between states.
			var button = Create(parent, text, icon, size, style);
			button.BackgroundColor = Colors.White;
			var colors = new ColorBlock
			{
				normalColor = Colors.Black,
				highlightedColor = Colors.Blue,
				pressedColor = Colors.Black,
				selectedColor = Colors.Blue,
				disabledColor = Colors.Gray,
				colorMultiplier = 1,
				fadeDuration = 0.1f
			};
			// Navigation mode None stops keyboard or gamepad navigation from moving the selection
			// onto or off this button.
			var navigation = new UnityEngine.UI.Navigation()
			{
				mode = UnityEngine.UI.Navigation.Mode.None
			};
			button.ButtonComponent.navigation = navigation;
			button.ButtonComponent.colors = colors;
			button.Label.Color = Colors.White;
			return button;
		}

		public static UIButton CreateBlack25(Transform parent, string text, Sprite icon = null, ButtonSize size = ButtonSize.Plain, ButtonStyle style = ButtonStyle.Plain)
		{
			var button = Create(parent, text, icon, size, style);
			button.BackgroundColor = Colors.Black25;
			button.Label.Color = Colors.White;
			return button;
		}

		/// <summary>
		/// Same steps as Create, in a different order: text and icon are set before the height.
		/// </summary>
		public static UIButtonWithBorder CreateWithBorder(Transform parent, string text, Color backgroundColor, Color labelColor, Color borderColor, int borderSize, Sprite icon = null, ButtonSize size = ButtonSize.Plain, ButtonStyle style = ButtonStyle.Plain)
		{
			var button = UIRect.Create<UIButtonWithBorder>(parent);
			button.MinWidth = MinWidth;
			SetStyle(button, size);
			if (text != null)
			{
				button.Text = text;
				button.Label.TrimSize();
			}
			if (icon != null)
			{
				button.Icon = icon;
				button.Image.SetNativeSize();
			}
			button.Height = GetHeight(size);
			switch (style)
			{
				case ButtonStyle.Plain:
					button.SetPreferredWidth();
					break;
				case ButtonStyle.Round:
					button.Width = button.Height;
					break;
				default:
					break;
			}
			button.BackgroundColor = backgroundColor;
			button.Label.Color = labelColor;
			button.BorderColor = borderColor;
			button.BorderSize = borderSize;
			button.AddComponent<MouseOverPointer>();
			return button;
		}

		public static UIButtonWithBorder CreateOnBoardingSecondary(Transform parent, string text, string name = null)
		{
			// Faint white fill, with 80% white text and a 1-unit border in the same colour.
			var button = CreateWithBorder(parent, text, Colors.White8, Colors.White80, Colors.White80, 1);
			// CreateWithBorder has already sized the width without these insets, so
			// SetPreferredWidth runs again to include the 24 units on each side.
			button.LeftInset = button.RightInset = SmallHeight;
			button.SetPreferredWidth();
			if (name != null)
			{
				button.name = name;
			}
			return button;
		}

		public static UIIconButton CreateIconButton(Transform parent, Sprite icon, Vector2? iconSize = null)
		{
			var button = UIRect.Create<UIIconButton>(parent);
			button.Icon = icon;
			// With no explicit size, the icon is drawn at half its native size. For example, a
			// 40×32 sprite becomes 20×16.
			button.Image.Size = iconSize ?? (button.Image.NativeSize / 2);
			// The square side is the larger icon dimension times 1.82, and the corner radius is
			// half that side. For the 20×16 icon this gives 36.4×36.4 with a radius of 18.2.
			float size = Mathf.Max(button.Image.Width, button.Image.Height) * 1.82f;
			button.Size = new Vector2(size, size);
			button.BackgroundColor = Colors.Clear;
			button.SetCornerRadius(size / 2f);
			button.AddComponent<MouseOverPointer>();
			return button;
		}

		public static UIButton Create(Transform parent, string text = null, Sprite icon = null, ButtonSize size = ButtonSize.Plain, ButtonStyle style = ButtonStyle.Plain)
		{
			var button = UIRect.Create<UIButton>(parent);
			button.MinWidth = MinWidth;
			// Height is set here so that the Round branch below can copy it into Width.
			button.Height = GetHeight(size);
			SetStyle(button, size);
			if (text != null)
			{
				button.Text = text;
				// Trimming right after the text is set means SetPreferredWidth below measures the
				// label at its new content and font.
				button.Label.TrimSize();
			}
			if (icon != null)
			{
				button.Icon = icon;
				button.Image.SetNativeSize();
			}
			switch (style)
			{
				case ButtonStyle.Plain:
					button.SetPreferredWidth();
					break;
				// Round buttons get a square footprint. For example, ButtonSize.Large gives 90×90.
				case ButtonStyle.Round:
					button.Width = button.Height;
					break;
				default:
					break;
			}
			button.AddComponent<MouseOverPointer>();
			return button;
		}

		public static void SetStyle(UIButton button, ButtonSize size = ButtonSize.Plain)
		{
			int fontSize = GetFontSize(size);
			LabelFactory.SetStyle(button.Label, fontSize, FontTypeFace.Proportional);
			// float.MaxValue is passed as the radius, so no upper limit on rounding is requested
			// here.
			button.SetCornerRadius(float.MaxValue);
		}

		public static float GetHeight(ButtonSize buttonSize)
		{
			switch (buttonSize)
			{
				case ButtonSize.Small:
					return SmallHeight;
				case ButtonSize.Plain:
					return PlainHeight;
				case ButtonSize.Large:
					return LargeHeight;
				// Values not listed in the switch fall back to the Plain height of 44.
				default:
					return PlainHeight;
			}
		}

		public static int GetFontSize(ButtonSize buttonSize)
		{
			switch (buttonSize)
			{
				case ButtonSize.Small:
					return 12;
				case ButtonSize.Plain:
					return 16;
				case ButtonSize.Large:
					return 36;
				// Font sizes are Small 12, Plain 16 and Large 36, with unlisted values treated as
				// Plain.
				default:
					return 16;
			}
		}

		#region Workouts

		public static class Workouts
		{
			/// <summary>
			/// This enum hides Styles.ButtonStyle inside Workouts, so every ButtonStyle parameter
			/// in this class means Plain or Square. Square produces equal width and height and a
			/// zero corner radius.
			/// </summary>
			public enum ButtonStyle
			{
				Plain,
				Square
			}

			public const float TinyHeight = 26;
			public const float SmallHeight = 40;
			public const float PlainHeight = 56;
			public const float MinWidth = 44;

			public static UIButton CreateJonquil(Transform parent, string text, Sprite icon = null, ButtonSize size = ButtonSize.Plain, ButtonStyle style = ButtonStyle.Plain, IconPosition iconPosition = IconPosition.Left)
			{
				var button = Create(parent, text, icon, size, style, iconPosition);
				button.BackgroundColor = Colors.Workouts.Jonquil;
				button.Label.Color = Colors.Workouts.Black;
				button.Image.Color = Colors.Workouts.Black;
				return button;
			}

			public static UIButton CreateBlack(Transform parent, string text, Sprite icon = null, ButtonSize size = ButtonSize.Plain, ButtonStyle style = ButtonStyle.Plain, IconPosition iconPosition = IconPosition.Left)
			{
				var button = Create(parent, text, icon, size, style, iconPosition);
				button.BackgroundColor = Colors.Workouts.Black;
				button.Label.Color = Colors.Workouts.Light;
				button.Image.Color = Colors.Workouts.Light;
				// Unlike CreateJonquil, this variant also draws a 1-unit light border around the
				// dark fill.
				button.BorderWidth = 1;
				button.BorderColor = Colors.Workouts.Light;
				return button;
			}

			/// <summary>
			/// The minimum width, height, insets, spacing and MouseOverPointer all come from
			/// SetStyle. A Square width set there survives, because the switch below only resizes
			/// Plain buttons.
			/// </summary>
			public static UIButton Create(Transform parent, string text, Sprite icon, ButtonSize size, ButtonStyle style, IconPosition iconPosition)
			{
				var button = UIRect.Create<UIButton>(parent);
				// Styling happens before the text is assigned, so TrimSize measures the label with
				// the size-specific font already applied.
				SetStyle(button, style, size, iconPosition);

				if (text != null)
				{
					button.Text = text;
					button.Label.TrimSize();
				}
				if (icon != null)
				{
					button.Icon = icon;
					button.Image.SetNativeSize();
				}
				switch (style)
				{
					case ButtonStyle.Plain:
						button.SetPreferredWidth();
						break;
					default:
						break;
				}
				return button;
			}

			public static void SetStyle(UIButton button, ButtonStyle style = ButtonStyle.Plain, ButtonSize size = ButtonSize.Plain, IconPosition iconPosition = IconPosition.Left)
			{
				button.MinWidth = MinWidth;
				var insets = GetInsets(size);
				button.LeftInset = insets;
				button.RightInset = insets;
				button.Space = GetSpace(size);
				int fontSize = GetFontSize(size);
				TMP_FontAsset font = GetFont(size);
				LabelFactory.SetStyle(button.Label, fontSize, font);
				var radius = GetCornerRadius(style, size);
				button.SetCornerRadius(radius);
				button.IconPosition = iconPosition;
				button.Height = GetHeight(size);
				if (style == ButtonStyle.Square)
				{
					button.Width = button.Height;
				}
				// The check lets SetStyle be called again on an existing button without adding a
				// second MouseOverPointer.
				if (button.GetComponent<MouseOverPointer>() == null)
					button.AddComponent<MouseOverPointer>();
			}

			public static float GetHeight(ButtonSize buttonSize)
			{
				switch (buttonSize)
				{
					case ButtonSize.Small:
						return SmallHeight;
					case ButtonSize.Plain:
						return PlainHeight;
					case ButtonSize.Large:
					// Large falls through to the default case. Here and in the lookups below it
					// shares the Plain values.
					default:
						return PlainHeight;
				}
			}

			public static TMP_FontAsset GetFont(ButtonSize buttonSize)
			{
				switch (buttonSize)
				{
					case ButtonSize.Small:
						return Fonts.Design3.HeadingPro.DoubleRegular500;
					case ButtonSize.Plain:
						return Fonts.Design3.HeadingPro.DoubleBold600;
					case ButtonSize.Large:
					default:
						return Fonts.Design3.HeadingPro.DoubleBold600;
				}
			}

			public static int GetFontSize(ButtonSize buttonSize)
			{
				switch (buttonSize)
				{
					case ButtonSize.Small:
						return 16;
					case ButtonSize.Plain:
						return 24;
					case ButtonSize.Large:
					default:
						return 24;
				}
			}

			public static float GetCornerRadius(ButtonStyle style, ButtonSize buttonSize)
			{
				switch (style)
				{
					case ButtonStyle.Square:
						// Square returns 0 before the size is considered. Otherwise Small gets 4
						// and the other sizes get 8.
						return 0;
					default:
						break;
				}
				switch (buttonSize)
				{
					case ButtonSize.Small:
						return 4;
					case ButtonSize.Plain:
						return 8;
					case ButtonSize.Large:
					default:
						return 8;
				}
			}

			public static float GetInsets(ButtonSize buttonSize)
			{
				switch (buttonSize)
				{
					case ButtonSize.Small:
						return 16;
					case ButtonSize.Plain:
						// The name is qualified to reach the outer value of 24. The unqualified
						// SmallHeight here would be the Workouts value of 40.
						return ButtonFactory.SmallHeight;
					case ButtonSize.Large:
					default:
						return ButtonFactory.SmallHeight;
				}
			}

			/// <summary>
			/// Every size currently maps to a spacing of 8.
			/// </summary>
			public static float GetSpace(ButtonSize buttonSize)
			{
				switch (buttonSize)
				{
					case ButtonSize.Small:
						return 8;
					case ButtonSize.Plain:
						return 8;
					case ButtonSize.Large:
					default:
						return 8;
				}
			}
		}

		#endregion Workouts

		#region Design3

		public static class Design3
		{
			public static SimpleButton Create(Transform parent, string name, Styles.ButtonStyle style, string text = null, Sprite icon = null, bool analytics = true, Action action = null, Func<Task> asyncAction = null)
			{
				var button = UIRect.Create<SimpleButton>(parent, name);
				button.ButtonLayout = style.ButtonLayout;
				// A null text becomes an empty string, and the image is hidden when no icon is
				// given.
				button.Text = text ?? string.Empty;
				button.Icon = icon;
				button.Image.Active = icon != null;

				Style(button, style);
				// Preferred size is computed after Style so it reflects the style's height,
				// insets, spacing, label style and icon size.
				button.SetPreferredSize();

				if (analytics)
				{
					button.AddAddressableButtonAnalytics();
				}
				if (action != null)
				{
					button.Action += action;
				}
				if (asyncAction != null)
				{
					button.AsyncAction += asyncAction;
					// The spinner is switched on only when an asynchronous action is supplied.
					button.Spinner(true);
				}
				return button;
			}

			public static void Style(SimpleButton button, Styles.ButtonStyle style)
			{
				button.Height = style.Height;
				button.SetCornerRadius(style.CornerRadius);
				button.Space = style.Space;
				button.RightInset = style.Inset;
				button.LeftInset = style.Inset;
				button.ButtonLayout = style.ButtonLayout;

				// Border is requested only for a positive BorderSize. Otherwise no border is
				// created, and the border colour is ignored.
				if (style.BorderSize > 0)
				{
					var border = button.Border(true);
					border.BorderThickness = style.BorderSize;
					border.Color = style.ButtonColors.Border.Rest;
				}

				// The Rest colours set the initial appearance, while the full ButtonColors set is
				// handed to the HoverColors component for the other states.
				button.BackgroundColor = style.ButtonColors.Background.Rest;

				button.HoverColors(true).ButtonColors = style.ButtonColors;

				// With a null LabelStyle, the label keeps its current font and the style's Rest
				// text colour is not applied.
				if (style.LabelStyle != null)
				{
					LabelFactory.Design3.Style(button.Label, style.LabelStyle, style.ButtonColors.Text.Rest);
				}

				button.Image.Color = style.ButtonColors.Icon.Rest;
				button.Image.Size = new Vector2(style.IconSize, style.IconSize);

				button.MouseOver(true);
			}
		}

		#endregion Design3
	}
}
