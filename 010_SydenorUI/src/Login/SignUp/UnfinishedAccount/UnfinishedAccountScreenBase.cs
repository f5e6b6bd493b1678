/*
 * Full-screen page for an account whose profile is not finished, which ShowNoAccount can switch to
 * a "no account" version. The page shows a title and a description on the left, an info box with a
 * call-to-action button on the right, and a close button in the top-right corner. The Controller
 * created in Awake supplies the actions: the CTA opens the finish-profile flow, or sign-up after
 * ShowNoAccount, and close logs out. On mobile and tvOS the CTA is hidden and mobile wording is
 * used instead. LayoutChildren places everything from the current Width and Height, and
 * UpdateNavigation builds a two-node focus graph.
 */
using Sydenor.UI.Common;
using Sydenor.UI.Common.Buttons;
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Common.Factories;
using Sydenor.UI.Common.Navigation;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.Common.Styles;
using Sydenor.Backend.Translation;
using PeldaRia.Common;
using PeldaRia.UI;
using UnityEngine;
using PeldaRia.Utils.Threading;

namespace Sydenor.UI.Login.SignUp.UnfinishedAccount
{
    public class UnfinishedAccountScreenBase : BaseSignUpScreen, IScaling<LoginScreenScaling>
    {
        private const string BackgroundImagePath = "Images/Backgrounds/screen-background-half_res";
        private const string SydenorLogoPath = "Images/sydenorLogoSmall";
        private const float InfoBoxDefaultWidth = 984;
        
        private UINavigation navigation;
        
        private UIView infoWrapper;
        
        private UIRawImage backgroundImage;
        
        private SimpleButton ctaButton;

        private SimpleButton closeButton;

        private UIRawImage sydenorLogoImage;

        private UILabel titleLabel;

        private UILabel descriptionLabel;

        private UILabel accountInfoLabel;

        private UILabel accountInfoDescriptionLabel;
        
        public UnfinishedAccountScreenController Controller { get; private set; }
        
        protected override void Awake()
        {
            base.Awake();
            
            // The close button in Initialize binds Controller.Logout when it is created, so
            // Controller must already be set by then.
            Controller = AddComponent<UnfinishedAccountScreenController>();
        }
        
        protected override void Start()
        {
            base.Start();

            UpdateNavigation();
        }
        
        protected override void Initialize()
        {
            base.Initialize();
            
            // UpdateNavigation returns early while this is null.
            navigation = AddComponent<UINavigation>();

            backgroundImage = Create<UIRawImage>(transform, "backgroundImage");
            backgroundImage.Texture = Resources.Load<Texture>(BackgroundImagePath);

            sydenorLogoImage = Create<UIRawImage>(transform);
            sydenorLogoImage.Texture = Resources.Load<Texture2D>(SydenorLogoPath);
            sydenorLogoImage.Size = new Vector2(238, 34);
            
            // These texts are for the unfinished-profile case; ShowNoAccount replaces them.
            titleLabel = LabelFactory.Design3.Create(transform, "titleLabel", LabelStyles.Display72, Colors.Design3.Text.Default, I18n.Get("LoginProfileNotSetTitle"));
            titleLabel.Alignment = TextAnchor.MiddleLeft;

            descriptionLabel = LabelFactory.Design3.Create(transform, "descriptionLabel", LabelStyles.Text32Bold, Colors.Design3.Text.Muted, I18n.Get("LoginProfileNotSetDesc"));
            descriptionLabel.Alignment = TextAnchor.MiddleLeft;
            
            infoWrapper = Create<UIView>(transform, "infoWrapper");
            infoWrapper.BackgroundColor = Colors.Design3.Background.Canvas;

            accountInfoLabel = LabelFactory.Design3.Create(infoWrapper.transform, "accountInfoLabel", LabelStyles.Text32ExtraBold, Color.white, I18n.Get("LoginFinishSettingYourProfile"));

            accountInfoDescriptionLabel = LabelFactory.Design3.Create(infoWrapper.transform, "accountInfoDescriptionLabel", LabelStyles.Text24Bold, Colors.Design3.Text.Muted);
            // The mobile wording goes with the CTA being hidden on the same platforms.
            accountInfoDescriptionLabel.Text = Platform.IsMobile || Platform.IsTvOs
                ? I18n.Get("LoginYouCanSetupYourProfileMobile")
                : I18n.Get("LoginYouCanSetupYourProfile");

            ctaButton = ButtonFactory.Design3.Create(
                            infoWrapper.transform, 
                            "ctaButton",
                            ButtonStyles.Accent.XLarge.With(layout: new SimpleButtonLayout(SimpleButtonLayout.LayoutType.IconRightOfText)),
                            I18n.Get("LoginProfileNotSetButton"), 
                            Resources.Load<Sprite>("Images/Design3/icon-new-window"),
                            action: () => Controller.RedirectToFinishProfile().AsyncCall());
            ctaButton.Hidden = Platform.IsMobile || Platform.IsTvOs;

            closeButton = ButtonFactory.Design3.Create(
                            transform,
                            name, 
                            ButtonStyles.Close.LargeDark, 
                            null,
                            Resources.Load<Sprite>("Images/Design3/icon-no"),
                            action: Controller.Logout);
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();
         
            backgroundImage.Size = Size;

            const float INFO_SIZE = 80;
            // The info box is half the screen wide, capped at 984: at Width 1920 it is min(984,
            // 960) = 960, which leaves 960 - 160 = 800 for its text.
            float defaultWidth = Mathf.Min(InfoBoxDefaultWidth, Width * 0.5f);
            const float WIDTH_PADDING = 108;
            float infoTextWidth = defaultWidth - INFO_SIZE * 2;

            const float LOGO_SIZE = 40;
            const float TITLE_MARGIN = 32;
            const float DESCRIPTION_MARGIN = 40;

            sydenorLogoImage.Left = LOGO_SIZE;
            sydenorLogoImage.Top = LOGO_SIZE;

            // The left text column gets what is left: at Width 1920, 1920 - 960 - 216 - 80 = 664.
            float textWidth = Width - defaultWidth - WIDTH_PADDING * 2 - INFO_SIZE;
            
            titleLabel.TrimSize(textWidth);
            descriptionLabel.TrimSize(textWidth);

            // Text position
            float labelsHeight = titleLabel.Height + descriptionLabel.Height + TITLE_MARGIN;
            
            // Centres the title and description block vertically: labels of 100 and 50 give 182
            // with the margin, which on a 1080 height puts the top at 449.
            float labelsPosY = (Height - labelsHeight) / 2;
            titleLabel.Top = labelsPosY;
            titleLabel.Left = WIDTH_PADDING;
            descriptionLabel.Top = titleLabel.Bottom + TITLE_MARGIN;
            descriptionLabel.Left = WIDTH_PADDING;
            
            // accountInfoLabel/accountInfoDescriptionLabel size
            accountInfoLabel.TrimSize(infoTextWidth);
            accountInfoDescriptionLabel.TrimSize(infoTextWidth);

            // AccountSetupInfoBox position
            float ctaHeightSpave = ctaButton.Hidden ? 0 : ctaButton.Height + DESCRIPTION_MARGIN;
            // The box holds 80 of padding above and below its contents.
            float boxHeight = INFO_SIZE * 2 + accountInfoLabel.Height + accountInfoDescriptionLabel.Height + 
                              ctaHeightSpave;
            
            infoWrapper.Width = defaultWidth;
            // Keeps the box's right edge 108 from the screen edge, matching the left text inset.
            infoWrapper.Right = Width - WIDTH_PADDING;
            infoWrapper.Height = boxHeight;
            infoWrapper.CenterY = Height / 2;

            accountInfoLabel.Position = new Vector2(INFO_SIZE, INFO_SIZE);
            // A 16-unit gap separates the info heading from its description.
            accountInfoDescriptionLabel.Position = new Vector2(INFO_SIZE, accountInfoLabel.Bottom + 16);
 
            ctaButton.Position = new Vector2(INFO_SIZE, accountInfoDescriptionLabel.Bottom + DESCRIPTION_MARGIN);

            // The close button uses the same 40 inset from the top and right as the logo does from
            // the top and left.
            closeButton.Top = LOGO_SIZE;
            closeButton.Right = Width - LOGO_SIZE;
        }

        public void ShowNoAccount()
        {
            // Hidden is worked out again, and the description below depends on it.
            ctaButton.Hidden = Platform.IsMobile || Platform.IsTvOs;
            ctaButton.Text = I18n.Get("LoginCreateAccountButton");
            
            titleLabel.Text = I18n.Get("LoginCreateAccountHello");
            descriptionLabel.Text = I18n.Get("LoginCreateAccountHelloDescription");

            accountInfoLabel.Text = I18n.Get("LoginYouNeedAccount");
            accountInfoDescriptionLabel.Text = ctaButton.Hidden 
                ? I18n.Get("LoginCreateAnAccountMobile")
                : I18n.Get("LoginCreateAnAccount");
            
            // The CTA now opens sign-up instead of the finish-profile redirect.
            ctaButton.Action = Controller.GoToSignup;

            UpdateNavigation();
            
            // The new texts can change label heights, so layout is requested again.
            NeedsLayoutChildren = true;
        }

        private void UpdateNavigation()
        {
            if (navigation == null || !navigation.enabled)
            {
                return;
            }

            navigation.Clear();
            
            var ctaButtonNode = navigation.Add(ctaButton.ButtonComponent);
            var closeButtonNode = navigation.Add(closeButton.ButtonComponent);

            // Up from the CTA always goes to close.
            ctaButtonNode.Up(closeButtonNode);
            // Close gets no Down link while the CTA is hidden.
            closeButtonNode.Down(ctaButton.Hidden ? null : ctaButtonNode);

            // With the CTA hidden, focus starts on close.
            navigation.Default = ctaButton.Hidden ? closeButtonNode : ctaButtonNode;

            navigation.UpdateTopology();
        }
    }
}
