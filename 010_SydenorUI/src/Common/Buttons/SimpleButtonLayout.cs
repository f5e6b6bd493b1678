/*
 * Positions a button's icon and label and works out the button's preferred width for one of
 * several fixed arrangements, or for a caller-supplied pair of functions. A layout type picks a
 * layout function and a size function once, in the constructor; Layout and PreferredSize then call
 * them, passing null for an icon or label the button lacks. Widths are the insets plus content,
 * clamped between the button's MinWidth and CorrectMaxWidth, while the height stays the button's
 * own. The horizontal arrangements fall back to the text-only or icon-only case when either part
 * is missing or there is no room for the label.
 */
using System;

using PeldaRia.Logging;
using PeldaRia.UI;

using UnityEngine;

namespace Sydenor.UI.Common.Buttons
{
	public class SimpleButtonLayout
	{
		private static readonly NLog.ILogger Log = SydenorLogger.GetLogger();

		public enum LayoutType
		{
			IconLeftOfText,
			IconRightOfText,
			TextOnly,
			IconOnly,
			IconCircular,
			Custom
		}

		readonly Action<SimpleButton, UIImage, UILabel> layoutFunction;
		readonly Func<SimpleButton, UIImage, UILabel, Vector2> sizeFunction;

		/// <summary>
		/// Custom has no built-in functions here, so it logs a warning and is treated as
		/// IconLeftOfText.
		/// </summary>
		public SimpleButtonLayout(LayoutType type)
		{
            if (type == LayoutType.Custom) {
				Log.Warn("To set custom layout in SimpleButtonLayout, use constructor with layoutFunc");
				type = LayoutType.IconLeftOfText;
            }

			layoutFunction = GetLayoutFunction(type);
			sizeFunction = GetSizeFunction(type);
		}

		/// <summary>
		/// Lets a LayoutType be assigned wherever a SimpleButtonLayout is expected.
		/// </summary>
		public static implicit operator SimpleButtonLayout(LayoutType type)
		{
			return new SimpleButtonLayout(type);
		}

		/// <summary>
		/// Custom layouts supply both functions; neither is checked for null.
		/// </summary>
		public SimpleButtonLayout(Action<SimpleButton, UIImage, UILabel> layoutFunc, Func<SimpleButton, UIImage, UILabel, Vector2> sizeFunc)
		{
			layoutFunction = layoutFunc;
			sizeFunction = sizeFunc;
		}

		public void Layout(SimpleButton button)
		{
			layoutFunction(button, button.HasImage ? button.Image : null, button.HasLabel ? button.Label : null);
		}

		public Vector2 PreferredSize(SimpleButton button)
		{
			return sizeFunction(button, button.HasImage ? button.Image : null, button.HasLabel ? button.Label : null);
		}

		private Action<SimpleButton,UIImage, UILabel> GetLayoutFunction(LayoutType type)
		{
			switch (type)
			{
				case LayoutType.TextOnly:
					return TextOnlyLayout;
				case LayoutType.IconOnly:
					return ImageOnlyLayout;
				case LayoutType.IconCircular:
					return ImageCircularLayout;
				case LayoutType.IconLeftOfText:
					return (SimpleButton b, UIImage i, UILabel l) => HorizontalLayout(b, i, l, true);
				case LayoutType.IconRightOfText:
					return (SimpleButton b, UIImage i, UILabel l) => HorizontalLayout(b, i, l, false);
				default:
					// Thrown for any value not listed, such as an undefined enum cast; Custom does
					// not reach here through the type constructor because it is replaced first.
					throw new NotImplementedException($"no layout function for type {type}");
			}
		}

		private Func<SimpleButton,UIImage, UILabel, Vector2> GetSizeFunction(LayoutType type)
		{
			switch (type)
			{
				case LayoutType.TextOnly:
					return TextOnlySize;
				case LayoutType.IconOnly:
					return ImageOnlySize;
				case LayoutType.IconCircular:
					return ImageCircularSize;
				case LayoutType.IconLeftOfText:
				case LayoutType.IconRightOfText:
					return HorizontalSize;
				default:
					throw new NotImplementedException($"no width function for type {type}");
			}
		}

		private static Vector2 TextOnlySize(SimpleButton button, UIImage image, UILabel label)
		{
			var labelWidth = label == null ? 0 : label.GetTrimmedSize().x;
			// Insets 20 and 20 with a 100-wide label gives 140, kept if MinWidth is 80 and the
			// maximum 300.
			return new Vector2(Mathf.Clamp(button.LeftInset + button.RightInset + labelWidth, button.MinWidth, button.CorrectMaxWidth), button.Height);
		}

		private static void TextOnlyLayout(SimpleButton button, UIImage image, UILabel label)
		{
			if (label == null)
			{
				return;
			}

			if (image != null)
			{
				// Hides an icon the button may still own so it does not overlap the centred label.
				image.Active = false;
			}

			label.TrimSize(button.Width - button.LeftInset - button.RightInset);

			// Centre of the area between insets: width 200, left 10, right 30 gives 10 + 160 / 2 =
			// 90.
			float x = button.LeftInset + (button.Width - button.LeftInset - button.RightInset) / 2;
			label.CenterY = button.Height / 2;
			label.CenterX = x;
		}

		private static Vector2 ImageOnlySize(SimpleButton button, UIImage image, UILabel label)
		{
			var imageWidth = image == null ? 0 : image.Width;
			return new Vector2(Mathf.Clamp(button.LeftInset + button.RightInset + imageWidth, button.MinWidth, button.CorrectMaxWidth), button.Height);
		}

		private static void ImageOnlyLayout(SimpleButton button, UIImage image, UILabel label)
		{
			if (image == null)
			{
				return;
			}

			if (label != null)
			{
				label.Active = false;
			}

			float x = button.LeftInset + (button.Width - button.LeftInset - button.RightInset) / 2;
			image.CenterY = button.Height / 2;
			image.CenterX = x;
		}

		private static Vector2 ImageCircularSize(SimpleButton button, UIImage image, UILabel label)
		{
			// A square of the button's height, whatever the icon's size.
			return new Vector2(button.Height, button.Height);
		}

		private static void ImageCircularLayout(SimpleButton button, UIImage image, UILabel label)
		{
			if (image == null)
			{
				return;
			}

			if (label != null)
			{
				label.Active = false;
			}

			image.Center = button.Size / 2;
		}

		/// <summary>
		/// Returns true with a finished size when icon, label or both are missing; false only when
		/// both exist, with size set just to satisfy the out parameter.
		/// </summary>
		private static bool FallbackSize(SimpleButton button, UIImage image, UILabel label, out Vector2 size)
		{
			if (image == null && label != null)
			{
				size = TextOnlySize(button, image, label);
				return true;
			}
			else if (image != null && label == null)
			{
				size = ImageOnlySize(button, image, label);
				return true;
			}
			else if (image == null && label == null)
			{
				size = button.Size;
				return true;
			}

			size = button.Size;
			return false;
		}

		private static bool FallbackLayout(SimpleButton button, UIImage image, UILabel label)
		{
			if (image == null && label != null)
			{
				TextOnlyLayout(button, image, label);
				return true;
			}
			else if (image != null && label == null)
			{
				ImageOnlyLayout(button, image, label);
				return true;
			}
			else if (image == null && label == null)
			{
				// With neither part there is nothing to position, so the layout counts as done.
				return true;
			}
			return false;
		}


		private static Vector2 HorizontalSize(SimpleButton button, UIImage image, UILabel label)
		{
			if (FallbackSize(button, image, label, out var size))
            {
				return size;
			}

			// Reached only when both parts exist: insets + icon + spacing + label, then clamped.
			return new Vector2(Mathf.Clamp(button.LeftInset + button.RightInset + image.Width + button.Space + label.GetTrimmedSize().x, button.MinWidth, button.CorrectMaxWidth), button.Height);
		}

		private static void HorizontalLayout(SimpleButton button, UIImage image, UILabel label, bool iconLeft)
		{
			if (FallbackLayout(button, image, label))
			{
				return;
			}

			float fullWidth = button.Width - button.LeftInset - button.RightInset;
			// Width 200, insets 16 and 16, icon 24, spacing 8 gives full width 168 and 136 left
			// for the label.
			float labelWidth = fullWidth - image.Width - button.Space;

			if (labelWidth <= 0f)
			{
				// No room for the label beside the icon, so the icon is hidden and the label
				// centred alone.
				TextOnlyLayout(button, image, label);
				return;
			}

			image.Active = image.Sprite != null;
			label.TrimSize(labelWidth);

			float width = label.Width + button.Space + image.Width;
			// The pair is centred: a label trimmed to 100 makes the group 132 wide, so it starts
			// 18 in from the left inset.
			float leftCorrection = (fullWidth - width) / 2;
			image.CenterY = button.Height / 2;
			label.CenterY = button.Height / 2;

			if (iconLeft)
			{
				image.Left = button.LeftInset + leftCorrection;
				// Continuing the example with icon on the left: icon at 16 + 18 = 34, label at 34
				// + 24 + 8 = 66.
				label.Left = image.Right + button.Space;
			}
			else
			{
				label.Left = button.LeftInset + leftCorrection;
				image.Left = label.Right + button.Space;
			}
		}
	}
}
