/*
 * Shows a square lifetime experience tile: a translated title at the top, an experience icon in
 * the center, and the formatted total near the bottom. Set formats the number through
 * CareerHelper. LayoutChildren places the three parts by the tile's size.
 */
using Sydenor.Backend.Career;
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Common.Factories;
using Sydenor.UI.Common.Styles;
using PeldaRia.UI;
using UnityEngine;
using I18n = Sydenor.Backend.Translation.I18n;

namespace Sydenor.UI.UserProfile.Career
{
    public class LifetimeExperienceView : UIView
    {
        #region Constants

        public const int ReferenceSize = 240;

        private const int IconSize = 80;
        private const int SideInset = 24;

        #endregion Constants

        #region Fields

        private UILabel titleLabel;
        private UILabel experienceLabel;

        private UIImage iconView;

        #endregion Fields

        #region UI

        protected override void Initialize()
        {
            base.Initialize();

            Size = new Vector2(ReferenceSize, ReferenceSize);

            BackgroundColor = Colors.Design3.Background.Canvas;

            titleLabel = LabelFactory.Design3.Create(
                transform,
                nameof(titleLabel),
                LabelStyles.Text20Bold,
                Colors.Workouts.Light,
                I18n.Other.Get("lifetimeExperience"));
            titleLabel.Alignment = TextAnchor.MiddleCenter;

            experienceLabel = LabelFactory.Design3.Create(
                transform,
                nameof(experienceLabel),
                LabelStyles.Text24Bold,
                Colors.Design3.NonContextual.Eucalyptus.Default,
                I18n.Other.Get("lifetimeExperience"));
            experienceLabel.Alignment = TextAnchor.MiddleCenter;
            // The experience text overflows sideways instead of wrapping, so a long number stays
            // on one line inside the 32 px high box.
            experienceLabel.HorizontalOverflow = HorizontalWrapMode.Overflow;

            iconView = Create<UIImage>(transform);
            iconView.name = nameof(iconView);
            iconView.Sprite = Resources.Load<Sprite>("Images/Design3/icon-xp");
            iconView.Size = new Vector2(IconSize, IconSize);
        }

        /// <summary>
        /// The value is formatted as experience. No layout is requested because the label's size is
        /// fixed in LayoutChildren.
        /// </summary>
        public void Set(int coins)
        {
            experienceLabel.Text = CareerHelper.FormatExperience(coins);
        }

        #endregion UI

        #region UI layout

        protected override void LayoutChildren()
        {
            base.LayoutChildren();

            // At size 240 the title wraps within 240 - 48 = 192 and is placed at (24, 16).
            titleLabel.TrimSize(Width - SideInset * 2);
            titleLabel.Position = new Vector2(SideInset, 16);

            // The icon's center is the tile's midpoint, which is (120, 120) at the reference size.
            iconView.Center = Size / 2;

            // At the reference size the label box is 192 x 32, centered horizontally, with its
            // bottom at 216.
            experienceLabel.Size = new Vector2(Width - SideInset * 2, 32);
            experienceLabel.CenterX = Width / 2;
            experienceLabel.Bottom = Height - SideInset;
        }

        #endregion UI layout
    }
}
