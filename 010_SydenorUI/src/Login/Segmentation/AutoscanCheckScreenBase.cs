/*
 * A sign-up step screen that asks the user to prepare their trainer before scanning. It shows a
 * header and subtitle, three numbered requirement cards in a row, a close button beside ceu, and a
 * bottom bar holding a manual-connection hint, a manual link and a start-scan button. Initialize
 * wires the scan and manual buttons to the controller's methods, so the controller must exist by
 * then. The controller later calls SetState as adapter state changes. Subclasses supply text
 * styles, card creation, header placement and first-card placement, and LayoutChildren positions
 * everything else relative to those.
 */
using Sydenor.Backend.Translation;
using Sydenor.UI.Common;
using Sydenor.UI.Common.Buttons;
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Common.Factories;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.Common.Styles;
using Sydenor.UI.Login.SignUp;
using PeldaRia.UI;
using Sydenor.UI.Sys.RemoteAnalytics;
using UnityEngine;
using Color = UnityEngine.Color;
namespace Sydenor.UI.Login.Segmentation
{
    public abstract class AutoscanCheckScreenBase : BaseSignUpScreen, IScaling<DashboardScaling>, IScaling
    {
        private readonly Vector2 logoSize = new Vector2(238, 34);

        protected const int Gap = 24;

        protected UILabel ConnectTrainerHeader;

        protected UILabel ConnectTrainerCheckLabel;

        private UIView line;

        private UIView bottomWrapper;

        protected AutoscanCheckCardBase RequirementCard1;
        
        protected AutoscanCheckCardBase RequirementCard2;
        
        protected AutoscanCheckCardBase RequirementCard3;

        private readonly string card1ImagePath = $"Images/Backgrounds/AutoscanCheck/cyt_step1";
        private readonly string card2ImagePath = $"Images/Backgrounds/AutoscanCheck/cyt_step2";
        private readonly string card3ImagePath = $"Images/Backgrounds/AutoscanCheck/cyt_step3";

        protected SimpleButton StartScanButton;
        protected SimpleButton ConnectManuallyButton;

        private UILabel connectManuallyHint;

        protected SimpleButton CloseButton;

        protected AutoscanCheckScreenController controller;

        protected override void Awake()
        {
            base.Awake();
            // The controller sits on the same GameObject. It finds this screen with GetComponent
            // and reports adapter state back through SetState.
            controller = AddComponent<AutoscanCheckScreenController>();
        }

        protected override void Initialize()
        {
            base.Initialize();

            // ceu is sized to logoSize here and placed beside the close button in LayoutChildren.
            ceu.Size = logoSize;

            // The line is created before the cards, so it comes earlier in sibling order and is
            // drawn behind them.
            line = global::PeldaRia.UI.UIRect.Create<UIView>(transform, "line");
            line.BackgroundColor = Colors.Design3.Background.Inset;

            CloseButton = ButtonFactory.Design3.Create(transform, "CloseButton", ButtonStyles.Close.LargeDark, icon: Resources.Load<Sprite>("Images/Design3/icon-no"), action: Close);
            // Each button registers an analytics event name and an element identifier.
            CloseButton.GetAnalytics().Init("ConnectTrainer_ExitScreen", "AutoscanCheckScreen_CloseButton");

            ConnectTrainerHeader = LabelFactory.Design3.Create(transform, "ConnectTrainerHeader", TitleStyle(), Colors.Design3.Text.Default, I18n.Get("AutoscanCheckTitle"));
            ConnectTrainerCheckLabel = LabelFactory.Design3.Create(transform, "ConnectTrainerCheckLabel", SubtitleStyle(), Colors.Design3.Text.Muted, I18n.Get("AutoscanCheckScreenCheckLabelNew"));

            RequirementCard1 = CreateCheckCard("RequirementCard1");
            // The cards are numbered 1 to 3 through their badge text, and each one gets its own
            // step image.
            RequirementCard1.Set(1.ToString(),"Images/Design3/icon-yes-circle", I18n.Get("AutoscanCheckTurnOnAdapterLabel"), card1ImagePath);
            RequirementCard2 = CreateCheckCard("RequirementCard2");
            RequirementCard2.Set(2.ToString(), null,  I18n.Get("AutoscanCheckTurnOnTrainerLabel"),  card2ImagePath);
            RequirementCard3 = CreateCheckCard("RequirementCard3");
            RequirementCard3.Set(3.ToString(), null, I18n.Get("AutoscanCheckPedalTrainerLabel"), card3ImagePath);

            bottomWrapper = global::PeldaRia.UI.UIRect.Create<UIView>(transform, "bottomWrapper");
            bottomWrapper.BackgroundColor = Colors.Design3.Background.Canvas;
            
            StartScanButton = ButtonFactory.Design3.Create(transform, "StartScanButton", ButtonStyles.Accent.Large, text: I18n.Get("AutoscanCheckStartScanButton"), action: controller.StartAutoscan);
            StartScanButton.GetAnalytics().Init("ConnectTrainer_StartLookingForTrainer", "AutoscanCheckScreen_StartScanButton");

            // The manual button text comes from I18n.Other and is shown upper-cased.
            ConnectManuallyButton = ButtonFactory.Design3.Create(transform, "ConnectManuallyButton", ButtonStyles.TextButton, text: I18n.Other.Get("autoscanCheckManualScanButton").ToUpper(), action: controller.StartManualConnection);
            ConnectManuallyButton.GetAnalytics().Init("ConnectTrainer_ConnectTrainerManually", "AutoscanCheckScreen_ConnectManuallyButton");

            connectManuallyHint = LabelFactory.Design3.Create(transform, "connectManuallyHint", LabelStyles.Text20Bold, Colors.Design3.Text.Muted, I18n.Get("AutoscanCheckManualScanLabel"));
            connectManuallyHint.EnableWordWrapping = true;
        }

        /// <summary>
        /// Card 1 is never changed here. Cards 2 and 3 and both action buttons follow the adapter
        /// state. This method is virtual so the desktop screen can rebuild its navigation
        /// afterwards.
        /// </summary>
        public virtual void SetState(bool isAdapterOn)
        {
            RequirementCard2.Interactable = isAdapterOn;
            RequirementCard3.Interactable = isAdapterOn;
            StartScanButton.Interactable = isAdapterOn;
            ConnectManuallyButton.Interactable = isAdapterOn;
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();

            // The header and subtitle are trimmed before GetConnectHeaderPosition, because the
            // mobile placement uses their measured heights and the header width.
            ConnectTrainerHeader.TrimSize(GetHeaderTrimSize());
            ConnectTrainerCheckLabel.TrimSize(GetHeaderTrimSize());
            
            GetConnectHeaderPosition();

            ConnectTrainerCheckLabel.Top = ConnectTrainerHeader.Bottom + SmallerSpacing;
            ConnectTrainerCheckLabel.CenterX = ConnectTrainerHeader.CenterX;

            // SetWidth runs before the height and position are set, so each card lays out at its
            // final width. The subclass positions card 1. Cards 2 and 3 follow to its right with
            // Gap between them; on desktop their lefts are x, x + 576 and x + 1152.
            RequirementCard1.SetWidth(CardWidth);
            RequirementCard1.Height = CardHeight;
            GetRequirementCardPosition();

            RequirementCard2.SetWidth(CardWidth);
            RequirementCard2.Height = CardHeight;
            RequirementCard2.Top = RequirementCard1.Top;
            RequirementCard2.Left = RequirementCard1.Right + Gap;

            RequirementCard3.SetWidth(CardWidth);
            RequirementCard3.Height = CardHeight;
            RequirementCard3.Top = RequirementCard1.Top;
            RequirementCard3.Left = RequirementCard2.Right + Gap;

            // The line starts at the centre of card 1's badge, which is the card offset plus the
            // badge centre inside the card, and it is 2 high. Its width of two cards plus two gaps
            // (2 × 552 + 48 = 1152 on desktop) ends at card 3's badge centre.
            line.Left = RequirementCard1.Left + RequirementCard1.IconLeft.CenterX;
            line.Top = RequirementCard1.Top + RequirementCard1.IconLeft.CenterY;
            line.Height = 2;
            line.Width = RequirementCard1.Width * 2 + Gap * 2;

            CloseButton.Top = 40f;
            CloseButton.Right = Width - 40;

            ceu.CenterY = CloseButton.CenterY;
            ceu.Left = 40f;

            // The bottom bar is inset 40 on each side, is 136 high and ends 40 above the screen
            // bottom.
            bottomWrapper.Width = Width - 80f;
            bottomWrapper.Left = 40f;
            bottomWrapper.Height = 136;
            bottomWrapper.Bottom = Height - 40f;


            connectManuallyHint.TrimSize();
            // The hint and the manual button are centred vertically as a pair inside the bar. The
            // top is bar top + (136 − (hint height + button height)) / 2; for example, heights 24
            // and 40 give an offset of 36.
            connectManuallyHint.Top = bottomWrapper.Top + ((bottomWrapper.Height - (connectManuallyHint.Height + ConnectManuallyButton.Height)) / 2);
            connectManuallyHint.Left = bottomWrapper.Left + 40;

            ConnectManuallyButton.Top = connectManuallyHint.Bottom;
            ConnectManuallyButton.Left = connectManuallyHint.Left;

            // The start button is centred vertically on the bar and right-aligned 40 inside it.
            StartScanButton.CenterY = bottomWrapper.CenterY;
            StartScanButton.Right = bottomWrapper.Right - 40;
        }

        protected abstract LabelStyle TitleStyle();

        protected abstract LabelStyle SubtitleStyle();
        protected abstract void GetRequirementCardPosition();
        protected abstract float GetHeaderTrimSize();        
        
        protected abstract void GetConnectHeaderPosition();

        /// <summary>
        /// These are desktop defaults; the mobile screen overrides the card width, margins, spacing
        /// and card height.
        /// </summary>
        protected virtual int CardWidth => 552;
        
        protected virtual float TopMargin => 152f;
        protected virtual float SmallerSpacing  => 24f;
        protected virtual float BiggerSpacing  => 80f;
        protected virtual int CardHeight => 452;
        
        protected abstract AutoscanCheckCardBase CreateCheckCard(string name);
    }
}
