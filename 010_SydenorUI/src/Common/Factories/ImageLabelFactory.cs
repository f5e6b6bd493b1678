/*
 * Creates combined image-and-label elements. The first three overloads all lead to Create(parent,
 * sprite, text, fontSize, font), and the typeface overload picks its font through Fonts.GetFont.
 * Design3 styles the label from a LabelStyle and colour instead, and both paths call TrimSize last
 * so the element fits its styled content.
 */
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Common.Styles;
using PeldaRia.UI;
using TMPro;
using UnityEngine;

namespace Sydenor.UI.Common.Factories
{
	public static class ImageLabelFactory
	{
		public static UIImageLabel Create(Transform parent, int fontSize = 16, FontTypeFace typeFace = FontTypeFace.Proportional)
		{
			return Create(parent, null, null, fontSize, typeFace);
		}

		public static UIImageLabel Create(Transform parent, int fontSize, TMP_FontAsset font)
		{
			return Create(parent, null, null, fontSize, font);
		}

		public static UIImageLabel Create(Transform parent, Sprite sprite, string text, int fontSize = 16, FontTypeFace typeFace = FontTypeFace.Proportional)
		{
			var font = Fonts.GetFont(fontSize, typeFace);
			return Create(parent, sprite, text, fontSize, font);
		}

		public static UIImageLabel Create(Transform parent, Sprite sprite, string text, int fontSize, TMP_FontAsset font)
		{
			var imageLabel = UIRect.Create<UIImageLabel>(parent);
			// A null text or sprite leaves the component's existing value unchanged.
			if (text != null)
			{
				imageLabel.Text = text;
			}
			if (sprite != null)
			{
				imageLabel.Sprite = sprite;
			}
			LabelFactory.SetStyle(imageLabel.Label, fontSize, font);
			// Trimming happens after styling, so the measured size uses the final font and size.
			imageLabel.TrimSize();
			return imageLabel;
		}

		public static class Design3
		{
			public static UIImageLabel Create(Transform parent, string name, LabelStyle style, Sprite sprite, Color color, string text = null, float iconSize = -1)
			{
				var imageLabel = UIRect.Create<UIImageLabel>(parent, name);
				if (text != null)
				{
					imageLabel.Text = text;
				}
				if (sprite != null)
				{
					imageLabel.Sprite = sprite;
					// The default of -1 keeps the sprite's own image size. Only a positive value
					// overrides it, for example 24 gives 24×24, and only when a sprite is given.
					if (iconSize > 0)
					{
						imageLabel.Image.Size = Vector2.one * iconSize;
					}
				}
				LabelFactory.Design3.Style(imageLabel.Label, style, color);
				imageLabel.TrimSize();
				return imageLabel;
			}
		}
	}
}
