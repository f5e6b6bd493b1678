/*
 * A rounded light-gray button row with an icon on the left, a text label after it and a chevron on
 * the right. Subclasses supply its height, icon size and font size. Initialize builds the three
 * children once. Set loads the icon sprite and the text and asks for a relayout. LayoutChildren
 * then centres all three vertically.
 */
using Sydenor.UI.Common.Consts;
using PeldaRia.UI;
using Sydenor.UI.Common;
using Sydenor.UI.Common.Factories;
using UnityEngine;
using UnityEngine.UIElements;
using Button = UnityEngine.UI.Button;
namespace Sydenor.UI.Login.Segmentation
{
    public abstract class AnswerButtonBase : UIButton
    {
        /// <summary>
        /// Horizontal margin used at the left edge, between the icon and the label, and at the
        /// right edge.
        /// </summary>
        private const int SideInset = 24;

        private const string ChevronIconPath = "Images/Design3/icon-chevron-right";

        private UIImage answerIcon;

        private UILabel answerLabel;

        private UIImage chevronIcon;

        protected override void Initialize()
        {
            // Height is taken from the abstract GetViewHeight, so subclass overrides must already
            // return valid values when Initialize runs; the shown ones return constants.
            base.Initialize();

            // View
            Height = GetViewHeight();
            SetCornerRadius(16);
            BackgroundColor = Colors.LightGray;

            // Icon
            answerIcon = global::PeldaRia.UI.UIRect.Create<UIImage>(transform);
            answerIcon.name = "answerIcon";
            answerIcon.Color = Colors.Black40;
            answerIcon.Size = new Vector2(GetIconSize(), GetIconSize());

            // Label
            answerLabel = LabelFactory.Create(transform, GetFontSize(), Fonts.WorkSansBlack);
            answerLabel.name = "answerLabel";
            answerLabel.Color = Colors.Black;

            // ChevronIcon
            chevronIcon = global::PeldaRia.UI.UIRect.Create<UIImage>(transform);
            chevronIcon.name = "chevronIcon";
            chevronIcon.Sprite = Resources.Load<Sprite>(ChevronIconPath);
            // Draws the chevron at half its sprite's native size; for example, a 48x48 sprite
            // would be drawn 24x24.
            chevronIcon.Size = chevronIcon.NativeSize / 2;
            chevronIcon.Color = Colors.Black;
            
            AddComponent<MouseOverPointer>();
        }

        /// <summary>
        /// Writes into children created in Initialize, so it must run after it. Positioning is
        /// deferred to LayoutChildren through NeedsLayoutChildren.
        /// </summary>
        public void Set(string iconPath, string answerText)
        {
            answerIcon.Sprite = Resources.Load<Sprite>(iconPath);
            answerLabel.Text = answerText;
            NeedsLayoutChildren = true;
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();

            answerIcon.CenterY = Height / 2f;
            answerIcon.Left = SideInset;

            // The label is sized to its text before placement, and its left edge follows the
            // icon's right edge plus the inset; with a 40-wide icon that gives 24 + 40 + 24 = 88.
            answerLabel.TrimSize();
            answerLabel.CenterY = Height / 2f;
            answerLabel.Left = answerIcon.Right + SideInset;

            chevronIcon.CenterY = Height / 2f;
            chevronIcon.Right = Width - SideInset;
        }


        protected abstract int GetViewHeight();

        protected abstract int GetIconSize();

        protected abstract int GetFontSize();
    }
}
