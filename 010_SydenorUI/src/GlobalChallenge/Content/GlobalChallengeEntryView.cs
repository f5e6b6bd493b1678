/*
 * Draws a card with a title and description on the left and a masked image panel on the right.
 * LayoutChildren wraps the labels at 45% of the width and gives the image area the right 30% at a
 * height of 360. For URL entries, Set loads both the foreground and the blurred background image.
 * For Description entries, it loads a texture from Resources instead, using different label
 * styles. Images start clear and turn white when Loaded fires, so nothing is visible before
 * loading completes.
 */
using Sydenor.UI.Common;
using Sydenor.UI.Common.Factories;
using Sydenor.UI.Common.Styles;
using PeldaRia.UI;
using PeldaRia.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace Sydenor.UI.GlobalChallenge.Content
{
    public class GlobalChallengeEntryView : UIView
    {
        private UILabel entryTitle;
        private UILabel entryDesc;
        private UIView imageRect;
        private UICachedRawImageView entryImage;
        private UICachedRawImageView backgroundImage;

        /// <summary>
        /// For example, a 1000-wide card wraps its labels at 450 and gives the image area 300.
        /// </summary>
        private float TrimSize => Width * 0.45f;
        private float EntryImageWidth => Width * 0.3f;

        protected override void Initialize()
        {
            base.Initialize();
            
            BackgroundColor = Common.Consts.Colors.Design3.Background.Default; 
            
            imageRect = UIRect.Create<UIView>(transform, nameof(imageRect));
            imageRect.MaskChildren = true;
            backgroundImage = UIRect.Create<UICachedRawImageView>(imageRect.transform, nameof(backgroundImage));
            backgroundImage.Blurred = true;
            backgroundImage.Alpha = 0.48f;
            backgroundImage.Color = Common.Consts.Colors.Clear;
            backgroundImage.Loaded += () => { backgroundImage.Color = Common.Consts.Colors.White; };
            entryImage = UIRect.Create<UICachedRawImageView>(imageRect.transform, nameof(entryImage));
            entryImage.FitIn = true;
            entryImage.Color = Common.Consts.Colors.Clear;
            entryImage.Loaded += () => { entryImage.Color = Common.Consts.Colors.White; };
            entryTitle = LabelFactory.Design3.Create(transform, nameof(entryTitle), LabelStyles.Display48, Common.Consts.Colors.Design3.Text.Default);
            entryDesc = LabelFactory.Design3.Create(transform, nameof(entryDesc), LabelStyles.Text20Bold, Common.Consts.Colors.Design3.Text.Muted);
            // The Selectable component makes the card a target for UI focus and selection.
            AddComponent<Selectable>();
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();
            entryTitle.TrimSize(TrimSize);
            entryTitle.Top = 81;
            entryTitle.Left = 40;

            entryDesc.TrimSize(TrimSize);
            // With no title, the description is centred vertically; otherwise it sits 24 below the
            // title.
            entryDesc.Top = entryTitle.Active ?  entryTitle.Bottom + 24 : (Height - entryDesc.Height) / 2;
            entryDesc.Left = entryTitle.Left;

            // The height of 360 matches the value set by SetPrefferedHeight.
            imageRect.Size = new Vector2(EntryImageWidth, 360);
            imageRect.Right = Width;
            imageRect.Top = 0;

            entryImage.Size = imageRect.Size;
            entryImage.Position = Vector2.zero;
            
            // The blurred background is twice the panel size and centred in it, so the masked
            // panel shows only its middle and clips the blurred edges.
            backgroundImage.Size = imageRect.Size * 2;
            backgroundImage.Center = imageRect.Size / 2;
        }

        public void Set(string title, string desc, string imageUrl, EntryType type = EntryType.StageReward)
        {
            // A null or empty imageUrl leaves both images as they were, and only the text is
            // updated.
            if (!imageUrl.IsNullOrEmpty())
            {
                if (type == EntryType.Description)
                {
                    // Description entries replace the label fields with newly created labels in
                    // smaller styles, before the text below is assigned to them.
                    entryTitle = LabelFactory.Design3.Create(transform, nameof(entryTitle), LabelStyles.Text28ExtraBold, Common.Consts.Colors.Design3.Text.Default);
                    entryDesc = LabelFactory.Design3.Create(transform, nameof(entryDesc), LabelStyles.Text24Bold, Common.Consts.Colors.Design3.Text.Muted);
                    entryImage.Url = null;
                    // Here imageUrl is treated as a Resources path; the URL is cleared and the
                    // colour is set to white directly, because the texture is assigned at once.
                    entryImage.Texture = Resources.Load<Texture2D>(imageUrl);
                    entryImage.Color = Common.Consts.Colors.White;
                }
                else
                {
                    entryImage.Url = imageUrl;
                    backgroundImage.Url = imageUrl;
                }
            }

            entryTitle.Text = title;
            // A null title hides the title label, and LayoutChildren then centres the description.
            entryTitle.Active = title != null;
            entryDesc.Text = desc;
            NeedsLayoutChildren = true;
        }

        public void SetPrefferedHeight()
        {
            Height = 360;
        }
    }
}
