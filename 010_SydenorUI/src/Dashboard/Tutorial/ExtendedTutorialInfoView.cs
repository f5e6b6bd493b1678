/*
 * Builds a tutorial info panel with a title, a description, a continue button and two arrow
 * images, and lays them out for one tutorial step. Set copies a step model's texts and deactivates
 * the elements listed in its Hide set. LayoutChildren then picks a layout from the model's
 * OverlayStyle, and the focused layout calls LayoutPointer to show and place the arrow named by
 * PointerLocation. Set must run before any layout or sizing call, because LayoutChildren,
 * LayoutPointer and SetPreferredHeight all read the stored model.
 */
using System;
using System.Linq;
using PeldaRia.UI;
using UnityEngine;
using UnityEngine.UI;
using Sydenor.UI.Common.Buttons;
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Common.Factories;
using Sydenor.UI.Common.Styles;
using Sydenor.UI.Tutorial.NewUserTutorial;
using TMPro;

namespace Sydenor.UI.Dashboard.Tutorial
{
    public class ExtendedTutorialInfoView : UIView
    {
        private const string OrthogonalArrowPath = "Images/orthogonal_arrow";
        private const string DiagonalArrowPath = "Images/diagonal_arrow";

        /// <summary>
        /// Padding between the panel edges and its content; the literals 40 and 80 in
        /// SetPreferredHeight and SetLastStepPrefferedSize equal one and two of these.
        /// </summary>
        private const int Inset = 40;

        /// <summary>
        /// Distance the diagonal arrow is pulled back toward the panel from its half-size offset in
        /// LayoutPointer.
        /// </summary>
        private const int PointerOffset = 5;

        private NewUserTutorialStepViewModel model;

        protected UILabel titleLabel;

        protected UILabel descriptionLabel;

        public SimpleButton NextButton { get; private set; }

        private UIView background;

        private UIImage orthogonalPointer;
        private UIImage diagonalPointer;

        protected override void Initialize()
        {
            base.Initialize();

            BackgroundColor = Colors.Design3.Background.Inset;

            orthogonalPointer = Create<UIImage>(transform);
            orthogonalPointer.name = "orthogonalPointer";
            orthogonalPointer.Sprite = Resources.Load<Sprite>(OrthogonalArrowPath);
            orthogonalPointer.Size = new Vector2(64, 32);
            orthogonalPointer.Hidden = true;

            diagonalPointer = Create<UIImage>(transform);
            diagonalPointer.name = "diagonalPointer";
            diagonalPointer.Sprite = Resources.Load<Sprite>(DiagonalArrowPath);
            diagonalPointer.Size = new Vector2(54, 54);
            diagonalPointer.Hidden = true;

            CreateTitle();
            CreateDescription();
            CreateNextButton();
        }
        
        /// <summary>
        /// The Active flags set here are read later: FocusedLayout checks NextButton.Active to
        /// choose between a centred description and a stacked one.
        /// </summary>
        public void Set(NewUserTutorialStepViewModel extendedModel)
        {
            model = extendedModel;
            titleLabel.Text = model.Title;
            descriptionLabel.Text = model.Description;

            titleLabel.Active = !extendedModel.Hide.Contains(HideView.Title);
            descriptionLabel.Active = !extendedModel.Hide.Contains(HideView.Description);
            NextButton.Active = !extendedModel.Hide.Contains(HideView.NextButton);
        }

        public void LayoutPointer()
        {
            // A location in neither list leaves both arrows hidden and matches no case in the
            // switch below.
            diagonalPointer.Hidden = !new[] { PointerLocation.BottomRight,PointerLocation.BottomLeft,PointerLocation.TopLeft,PointerLocation.TopRight }.Contains(model.PointerLocation);
            orthogonalPointer.Hidden = !new[] { PointerLocation.Top, PointerLocation.Right, PointerLocation.Left, PointerLocation.Bottom }.Contains(model.PointerLocation);

            // Pivot at bottom centre, so each rotation in the switch turns the orthogonal arrow
            // about its base.
            orthogonalPointer.RectTransform.pivot = new Vector2(0.5f, 0);

            switch (model.PointerLocation)
            {
                // Corner cases put the 54-unit diagonal arrow half its size past the corner,
                // pulled back by PointerOffset: for TopLeft, Left and Top both become -27 + 5 =
                // -22, and for BottomRight, Left = Width + 22 and Top = Height + 22. Euler X 180
                // mirrors it vertically for the bottom corners, and Y 180 mirrors it horizontally
                // for the right corners.
                case PointerLocation.BottomLeft:
                    diagonalPointer.Left = -diagonalPointer.Width/2+PointerOffset;
                    diagonalPointer.Top =  Height + diagonalPointer.Height/2 -PointerOffset;
                    diagonalPointer.RectTransform.localRotation = Quaternion.Euler(180,0,0);
                    break;
                case PointerLocation.BottomRight:
                    diagonalPointer.Left = Width + diagonalPointer.Width/2 -PointerOffset;
                    diagonalPointer.Top =  Height + diagonalPointer.Height/2 -PointerOffset;
                    diagonalPointer.RectTransform.localRotation = Quaternion.Euler(180,180,0);
                    break;
                case PointerLocation.TopLeft:
                    diagonalPointer.Left = -diagonalPointer.Width/2+PointerOffset;
                    diagonalPointer.Top = -diagonalPointer.Height/2+PointerOffset;
                    diagonalPointer.RectTransform.localRotation = Quaternion.Euler(0,0,0);
                    break;
                case PointerLocation.TopRight:
                    diagonalPointer.Left = Width + diagonalPointer.Width/2 -PointerOffset;
                    diagonalPointer.Top = -diagonalPointer.Height/2+PointerOffset;
                    diagonalPointer.RectTransform.localRotation = Quaternion.Euler(0,180,0);
                    break;
                // Edge cases centre the orthogonal arrow along one side: Z -90 for Right and +90
                // for Left, X 180 to mirror it for Bottom, none for Top. For example, Right sets
                // its Left to Width and its CenterY to Height / 2.
                case PointerLocation.Right:
                    orthogonalPointer.RectTransform.localRotation = Quaternion.Euler(0, 0, -90);
                    orthogonalPointer.Left = Width;
                    orthogonalPointer.CenterY = Height / 2;
                    break;
                case PointerLocation.Bottom:
                    orthogonalPointer.Top = Height;
                    orthogonalPointer.CenterX = Width / 2;
                    orthogonalPointer.RectTransform.localRotation = Quaternion.Euler(180, 0, 0);
                    break;
                case PointerLocation.Left:
                    orthogonalPointer.RectTransform.localRotation = Quaternion.Euler(0, 0, 90);
                    orthogonalPointer.Right = 0;
                    orthogonalPointer.CenterY = Height / 2;
                    break;
                case PointerLocation.Top:
                    orthogonalPointer.CenterX = Width / 2;
                    orthogonalPointer.Bottom = 0;
                    orthogonalPointer.RectTransform.localRotation = Quaternion.Euler(0, 0, 0);
                    break;
            }
        }

        protected void CreateTitle()
        {
            titleLabel = LabelFactory.Design3.Create(transform, "titleLabel", LabelStyles.Title32ExtraBold, Colors.Design3.Text.Default);
        }

        protected void CreateDescription()
        {
            descriptionLabel = LabelFactory.Design3.Create(transform, "descriptionLabel", LabelStyles.Text24, Colors.Design3.Text.Default);
        }

        protected void CreateNextButton()
        {
            // SetPreferredWidth sizes the button to its translated label, and the Gradient branch
            // of SetPreferredHeight subtracts that width from the room left for the text.
            NextButton = ButtonFactory.Design3.Create(transform, "NextButton", ButtonStyles.Accent.Large, Backend.Translation.I18n.General.Get("continueButton"));
            NextButton.name = "NextButton";
            NextButton.SetPreferredWidth();
        }

        protected override void LayoutChildren()
        {
            // The title always sits one inset from the top-left, and both layouts place the
            // description relative to it. An OverlayStyle other than Focused or Gradient leaves
            // the other children where they were.
            base.LayoutChildren();

            titleLabel.Position = new Vector2(Inset, Inset);

            switch (model.OverlayStyle)
            {
                case OverlayStyle.Focused:
                    FocusedLayout();
                    break;

                case OverlayStyle.Gradient:
                    DefaultLayout();
                    break;
            }
        }

        private void DefaultLayout()
        {
            orthogonalPointer.Hidden = true;
            diagonalPointer.Hidden = true;

            NextButton.Right = Width - Inset;
            NextButton.CenterY = Height / 2;

            descriptionLabel.Top = titleLabel.Bottom + 16;
            descriptionLabel.Left = titleLabel.Left;
        }
        
        private void FocusedLayout()
        {
            // Without a visible button, the description is centred in the panel.
            if (!NextButton.Active)
            {
                descriptionLabel.CenterY = Height / 2;
                descriptionLabel.CenterX = Width / 2;
            }
            else
            {
                descriptionLabel.Top = titleLabel.Bottom + 16;
                descriptionLabel.Left = titleLabel.Left;

                NextButton.Left = titleLabel.Left;
                NextButton.Top = descriptionLabel.Bottom + 40;
            }

            LayoutPointer();
        }

        /// <summary>
        /// Width must be set first, because the labels are trimmed to widths taken from it. Focused
        /// example: title 40, description 60 and button 64 high give 40 + 40 + 16 + 60 + 40 + 64 +
        /// 40 = 300.
        /// </summary>
        public void SetPreferredHeight()
        {
            switch (model.OverlayStyle)
            {
                case OverlayStyle.Focused:
                    titleLabel.TrimSize(Width - 80);
                    descriptionLabel.TrimSize(Width - 80);
                    Height = Inset + titleLabel.Height + 16 + descriptionLabel.Height + 40 + NextButton.Height + 40;
                    break;

                case OverlayStyle.Gradient:
                    // Width 800 with a 200-wide button trims the title to 520 and the description
                    // to 480.
                    titleLabel.TrimSize(Width - (NextButton.Width + 80));
                    descriptionLabel.TrimSize(Width - (NextButton.Width + 80) - 40);
                    Height = 40 + titleLabel.Height + 40 + descriptionLabel.Height + 40;
                    break;
            }

            NeedsLayoutChildren = true;
        }

        /// <summary>
        /// Sizes the panel around the description alone: trimmed to 560, then 40 added on every
        /// side.
        /// </summary>
        public void SetLastStepPrefferedSize()
        {
            descriptionLabel.TrimSize(560);
            Height = descriptionLabel.Height + 80;
            Width = descriptionLabel.Width + 80;
            NeedsLayoutChildren = true;
        }
    }
}
