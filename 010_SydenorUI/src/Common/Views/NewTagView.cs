/*
 * A red tag showing the translated "RideSettingsNewTag" text in upper case. It is sized to its
 * label plus padding, with the label centred.
 */
using System;
using Sydenor.Backend.Translation;
using static Sydenor.UI.Common.Consts.Colors;
using Sydenor.UI.Common.Factories;
using Sydenor.UI.Common.Styles;
using UnityEngine;
using LabelFactory = Sydenor.UI.Common.Factories.LabelFactory;

namespace Sydenor.UI.Common.Views
{
    public class NewTagView : global::PeldaRia.UI.UIView
    {
        /// <summary>
        /// The tag is the label's trimmed width plus 8 on each side, by 24 high. A label 40 wide
        /// gives a 56 by 24 tag.
        /// </summary>
        private const int TagHeight = 24;
        private const int HorizontalPadding = 8;

        private global::PeldaRia.UI.UILabel label;

        protected override void Initialize()
        {
            base.Initialize();
            
            BackgroundColor = Design3.NonContextual.CrimsonRed.Default;

            label = LabelFactory.Design3.Create(transform, "label", LabelStyles.Text16Bold, Design3.Text.Default);
            label.Text = I18n.Get("RideSettingsNewTag").ToUpper();
            label.EnableWordWrapping = false;
            SetPreferredSize();
        }

        /// <summary>
        /// Public. Initialize already calls it once, after the label text and wrapping are set.
        /// </summary>
        public void SetPreferredSize()
        {
            label.TrimSize();
            Size = new Vector2(label.Width + HorizontalPadding * 2, TagHeight);
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();

            // Centres the label on both axes at half the tag's size.
            label.Center = Size / 2f;
        }
    }
}
