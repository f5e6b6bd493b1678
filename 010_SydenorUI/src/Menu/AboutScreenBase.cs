using System;
using Sydenor.Backend.Translation;
using Sydenor.UI.Common;
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Common.Factories;
using Sydenor.UI.Common.Navigation;
using Sydenor.UI.Common.Screens;
using Sydenor.UI.Common.Styles;
using Sydenor.UI.Common.Title;
using PeldaRia.Common;
using PeldaRia.UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using ButtonStyle = Sydenor.UI.Common.Factories.ButtonStyle;

namespace Sydenor.UI.Menu
{
    /// <summary>
    /// About screen base
    /// </summary>
    public abstract class AboutScreenBase : BaseScreen
    {
        private Vector2 originRateUsScale = Vector2.zero;

        /// <summary>
        /// Support mail for visual purpose only
        /// </summary>
        private const string SupportMail = "support@vendor.example";
        /// <summary>
        /// The relative file path of the small SYDENOR logo.
        /// </summary>
        private const string SydenorLogoPath = "Images/sydenorLogoSmall";
        /// <summary>
        /// Minimum height of columns.
        /// </summary>
        private const int MinTopFrameHeight = 406;

        /// <summary>
        /// Background on the left side
        /// </summary>
        protected UIView mainInfoBackgroundLeft;
        /// <summary>
        /// Background on the right side
        /// </summary>
        protected UIView mainInfoBackgroundRight;

        /// <summary>
        /// Screen title
        /// </summary>
        protected TitleViewBase title;

        /// <summary>
        /// Sydenor logo
        /// </summary>
        protected UIImage logo;

        /// <summary>
        /// Developed title label
        /// </summary>
        private UILabel developedTitleLabel;
        /// <summary>
        /// Company label
        /// </summary>
        private UILabel companyLabel;
        /// <summary>
        /// More info title label
        /// </summary>
        private UILabel moreInfoTitleLabel;
        /// <summary>
        /// Link to web site
        /// </summary>
        protected UILabel moreInfoLinkLabel;
        /// <summary>
        /// Version title
        /// </summary>
        private UILabel versionTitleLabel;
        /// <summary>
        /// Version numbers
        /// </summary>
        private UILabel versionLabel;
        /// <summary>
        /// Version numbers button
        /// </summary>
        private Button linkButton;
        /// <summary>
        /// CheckForUpdate button
        /// </summary>
        protected UIButton checkForUpdateButton;
        /// <summary>
        /// "Checking for update" view
        /// </summary>
        private UIRect updateCheckInProgress;
        /// <summary>
        /// Placeholder of waiting indicator image
        /// </summary>
        private UIRect waitingIndicatorPlaceholder;
        /// <summary>
        /// Waiting indicator gif view
        /// </summary>
        private UIWaitingIndicatorView waitingIndicator;
        /// <summary>
        /// Label: "Checking for update..."
        /// </summary>
        private UILabel updateCheckInProgressLabel;
        /// <summary>
        /// Label: "The application is up to date."
        /// </summary>
        private UILabel upToDateLabel;
        /// <summary>
        /// View with the button and label: "New version available"
        /// </summary>
        private UIRect newVersionAvailable;
        /// <summary>
        /// Update button
        /// </summary>
        protected UIButton updateButton;
        /// <summary>
        /// "New version available" label
        /// </summary>
        private UILabel newVersionLabel;
        /// <summary>
        /// 3rd party title
        /// </summary>
        private UILabel thirdPartyLibrariesLabel;
        /// <summary>
        /// Link to 3rd party library licenses
        /// </summary>
        protected UILabel thirdPartyLinkLabel;
        /// <summary>
        /// Third party license button
        /// </summary>
        private Button thirdPartyButton;
        /// <summary>
        /// Customer first label
        /// </summary>
        private UILabel customerCareLabel;
        /// <summary>
        /// Support information description label
        /// </summary>
        private UILabel supportInfoDescriptionLabel;
        /// <summary>
        /// Support address link label
        /// </summary>
        protected UILabel mailValueLabel;
        /// <summary>
        /// "Get Help" button
        /// </summary>
        protected UIButton getHelpButton;

        /// <summary>
        /// Deactivate your account background
        /// </summary>
        protected UIView deactivateAccountBackground;
        /// <summary>
        /// "Deactivate your account" label which serving as a button
        /// </summary>
        protected UILabel deactivateAccountButton;

        /// <summary>
        /// Controller of this this screen - business logic and datasource
        /// </summary>
        protected AboutScreenController controller;
        /// <summary>
        /// Navigation for hardware keyboard.
        /// </summary>
        protected UINavigation navigation;

        /// <summary>
        /// Default component spacing.
        /// </summary>
        protected int spacing;
        /// <summary>
        /// Half of default component spacing.
        /// </summary>
        protected int halfSpacing;

        /// <summary>
        /// Title text size.
        /// </summary>
        protected int viewTitleSize;
        /// <summary>
        /// Regular text size.
        /// </summary>
        protected int regularSize;
        /// <summary>
        /// Large text size.
        /// </summary>
        protected int largeSize;

        // sizes
        /// <summary>
        /// Size small
        /// </summary>
        protected int sp8;
        /// <summary>
        /// Size regular
        /// </summary>
        protected int sp16;
        /// <summary>
        /// Size medium
        /// </summary>
        protected int sp22;
        /// <summary>
        /// Size large
        /// </summary>
        protected int sp24;
        /// <summary>
        /// Size x-large
        /// </summary>
        protected int sp32;
        /// <summary>
        /// Size xx-large
        /// </summary>
        protected int sp40;
        /// <summary>
        /// Size xxx-large
        /// </summary>
        protected int sp112;

        /// <summary>
        /// Width of both top frames
        /// </summary>
        protected int TopFramesWidth;
        /// <summary>
        /// Height of both top frames
        /// </summary>
        protected int TopFramesHeight;
        /// <summary>
        /// Height of bottom frame
        /// </summary>
        protected int BottomFrameHeight;
        /// <summary>
        /// Content width inside frames
        /// </summary>
        protected float contentWidth;

        /// <summary>
        /// Default view height.
        /// </summary>
        protected virtual int DefaultViewHeight => 390;

        /// <summary>
        /// Does the current screen animate rate us button
        /// </summary>
        public bool IsRateUsButtonAnimated { get; set; } = false;
        
        /// <summary>
        /// Rate us
        /// </summary>
        protected UIButton rateUsButton;

        /// <summary>
        /// Create the title view of the screen
        /// </summary>
        protected abstract TitleViewBase CreateTitleView();

        #region Lifecycle

        /// <inheritdoc />
        protected override void Awake()
        {
            base.Awake();
            // The controller must exist before Initialize, because the column creation reads
            // Version and UpdateSupported and hooks up its handlers.
            controller = AddComponent<AboutScreenController>();
            navigation = AddComponent<UINavigation>();
        }

        /// <inheritdoc />
        protected override void Initialize()
        {
            base.Initialize();

            CreateBackgroundImage();

            CloseOnEscape = true;

            SetupSizes();

            // Must run after SetupSizes, since overrides and the creation code read the size
            // fields.
            title = CreateTitleView();
            title.CloseButtonAction = Close;
            title.SetTitle(I18n.Other.Get("menuAbout"));

            logo = UIRect.Create<UIImage>(transform, "logo");
            logo.Size = new Vector2(140, 20);
            logo.Sprite = Resources.Load<Sprite>(SydenorLogoPath);
            
            // create pieces of information
            CreateLeftContent();
            // The right column is created after the left, and the mail label inside it needs
            // mainInfoBackgroundRight to already exist.
            CreateRightContent();

            // Account deactivation is offered only on iOS and tvOS. On other platforms both fields
            // stay null, and the layout code skips them.
            if (Platform.IsIos || Platform.IsTvOs)
            {
                deactivateAccountBackground = CreateBackground(nameof(deactivateAccountBackground));
                deactivateAccountButton = LabelFactory.Create(deactivateAccountBackground.transform, regularSize, Fonts.WorkSansBold);
                deactivateAccountButton.name = nameof(deactivateAccountButton);
                deactivateAccountButton.Color = Colors.White50;
                // Must come after the label is created, because the method returns early while
                // deactivateAccountButton is null.
                CreateDeactivateAccountLinkLabel();
                deactivateAccountButton.TrimSize(contentWidth);
            }

            InitializeRateUs();
            // Runs last because navigation refers to the title's close button. Update() calls it
            // again whenever the visibility of an update control changes.
            SetupNavigation();
        }
        #endregion


        /// <summary>
        /// Setup Sizes
        /// </summary>
        protected virtual void SetupSizes()
        {
            // basic spacing
            halfSpacing = 12;
            spacing = 24;

            // font sizes
            viewTitleSize = 25;
            regularSize = 16;
            largeSize = 19;

            sp8 = 8;
            sp16 = 16;
            sp22 = 22;
            sp24 = 24;
            sp32 = 32;
            sp40 = 40;
            sp112 = 112;

            TopFramesWidth = 420;
            TopFramesHeight = MinTopFrameHeight;
            BottomFrameHeight = 56;
            // Leaves 14 of padding on each side: 420 - 28 = 392 of usable text width.
            contentWidth = TopFramesWidth - 28;
        }

        #region Right and left column content
        /// <summary>
        /// Create the right column content
        /// </summary>
        private void CreateRightContent()
        {
            mainInfoBackgroundRight = CreateBackground(nameof(mainInfoBackgroundRight));

            // Customer care label
            customerCareLabel = LabelFactory.Create(mainInfoBackgroundRight.transform, viewTitleSize, Fonts.WorkSansBlack);
            customerCareLabel.name = nameof(customerCareLabel);
            customerCareLabel.Color = Colors.White;
            customerCareLabel.Text = I18n.Other.Get("aboutCustomerCare");
            customerCareLabel.TrimSize(contentWidth);

            // Support information description label
            supportInfoDescriptionLabel = LabelFactory.Create(mainInfoBackgroundRight.transform, regularSize, Fonts.WorkSansBold);
            supportInfoDescriptionLabel.name = nameof(supportInfoDescriptionLabel);
            supportInfoDescriptionLabel.Color = Colors.White;
            supportInfoDescriptionLabel.Text = I18n.Get("AboutSupportInfoDescription");
            supportInfoDescriptionLabel.TrimSize(contentWidth);

            // Link button with mail
            CreateMailLinkLabel();

            getHelpButton = ButtonFactory.CreateGreen(
                mainInfoBackgroundRight.transform, 
                I18n.Get("AboutGetHelpButton"), 
                size: ButtonSize.Plain, 
                style: ButtonStyle.Plain);
            getHelpButton.name = nameof(getHelpButton);
            getHelpButton.OnClick.AddListener(AboutScreenController.OpenKnowledgeBase);
            if (Platform.IsTvOs)
            {
                // tvOS hides the help button. Both LayoutRight and GetRightColumnHeight check
                // Active, so the column shrinks to fit.
                getHelpButton.Active = false;
            }

            mainInfoBackgroundRight.Size = new Vector2(TopFramesWidth, TopFramesHeight);
        }
        /// <summary>
        /// Layout the right column content
        /// </summary>
        /// <param name="contentHeight">Height of column content</param>
        private void LayoutRight(float contentHeight)
        {
            // The start offset centres the content vertically, and it goes negative if
            // contentHeight ever exceeds TopFramesHeight.
            customerCareLabel.Layout(0.5f, 0f, 0.5f, 0f, 0f, (TopFramesHeight - contentHeight) / 2);

            // Support information description label
            supportInfoDescriptionLabel.Layout(0.5f, 0f, 0.5f, 0f, 0f, customerCareLabel.Bottom + sp24);
            // Email
            mailValueLabel.Layout(0.5f, 0f, 0.5f, 0f, 0f, supportInfoDescriptionLabel.Bottom + sp8);

            // Get help button
            if (getHelpButton.Active)
            {
                getHelpButton.Top = mailValueLabel.Bottom + sp24;
                getHelpButton.CenterX = mailValueLabel.CenterX;
            }
        }
        /// <summary>
        /// Create the left column content
        /// </summary>
        private void CreateLeftContent()
        {
            mainInfoBackgroundLeft = CreateBackground(nameof(mainInfoBackgroundLeft));

            // Developed By title label
            developedTitleLabel = LabelFactory.Create(mainInfoBackgroundLeft.transform, viewTitleSize, Fonts.WorkSansBlack);
            developedTitleLabel.name = nameof(developedTitleLabel);
            developedTitleLabel.Color = Colors.White;
            developedTitleLabel.Text = I18n.Other.Get("aboutDevelopedByTitle");
            developedTitleLabel.TrimSize(contentWidth);

            // Version numbers title label
            versionTitleLabel = LabelFactory.Create(mainInfoBackgroundLeft.transform, viewTitleSize, Fonts.WorkSansBlack);
            versionTitleLabel.name = nameof(versionTitleLabel);
            versionTitleLabel.Color = Colors.White;
            versionTitleLabel.Text = I18n.Other.Get("aboutVersionNumberTitle");
            versionTitleLabel.TrimSize(contentWidth);

            // Company
            companyLabel = LabelFactory.Create(mainInfoBackgroundLeft.transform, regularSize, Fonts.WorkSansBold);
            companyLabel.name = nameof(companyLabel);
            companyLabel.Color = Colors.White;
            companyLabel.Text = I18n.Other.Get("aboutCompanyLabel");
            companyLabel.HorizontalOverflow = HorizontalWrapMode.Overflow;
            companyLabel.TrimSize(contentWidth);

            // More Info
            moreInfoTitleLabel = LabelFactory.Create(mainInfoBackgroundLeft.transform, regularSize, Fonts.WorkSansBold);
            moreInfoTitleLabel.Color = Colors.White;
            moreInfoTitleLabel.Text = I18n.Other.Get("aboutMoreInfoTitle");
            moreInfoTitleLabel.HorizontalOverflow = HorizontalWrapMode.Overflow;
            moreInfoTitleLabel.TrimSize(contentWidth);

            // Link to website
            moreInfoLinkLabel = LabelFactory.Create(mainInfoBackgroundLeft.transform, regularSize, Fonts.WorkSansBold);
            moreInfoLinkLabel.Color = Colors.White50;
            moreInfoLinkLabel.Text = I18n.Other.Get("aboutMoreInfoLink");
            moreInfoLinkLabel.TrimSize(contentWidth);
            moreInfoLinkLabel.TextComponent.raycastTarget = true;
            linkButton = moreInfoLinkLabel.AddComponent<Button>();
            linkButton.onClick.AddListener(AboutScreenController.OpenSydenorWeb);
            moreInfoLinkLabel.AddComponent<MouseOverPointer>();

            // 3rd party library
            thirdPartyLibrariesLabel = LabelFactory.Create(mainInfoBackgroundLeft.transform, regularSize, Fonts.WorkSansBold);
            thirdPartyLibrariesLabel.Color = Colors.White;
            thirdPartyLibrariesLabel.Text = I18n.Other.Get("aboutThirdPartyTitle");
            thirdPartyLibrariesLabel.HorizontalOverflow = HorizontalWrapMode.Overflow;
            thirdPartyLibrariesLabel.TrimSize(contentWidth);

            // 3rd party library license
            thirdPartyLinkLabel = LabelFactory.Create(mainInfoBackgroundLeft.transform, regularSize, Fonts.WorkSansBold);
            thirdPartyLinkLabel.name = nameof(thirdPartyLinkLabel);
            thirdPartyLinkLabel.Color = Colors.White50;
            CreateThirdPartyLinkLabel();

            // Version
            versionLabel = LabelFactory.Create(mainInfoBackgroundLeft.transform, regularSize, Fonts.WorkSansBlack);
            versionLabel.name = nameof(versionLabel);
            versionLabel.Color = Colors.White;
            versionLabel.Text = controller.Version;
            versionLabel.TrimSize(contentWidth);

            // Check for update
            if (controller.UpdateSupported)
            {
                // Check for update button
                checkForUpdateButton = ButtonFactory.CreateGreen(
                    mainInfoBackgroundLeft.transform, 
                    I18n.Other.Get("aboutCheckForUpdateButton"), 
                    size: ButtonSize.Plain, 
                    style: ButtonStyle.Plain);
                checkForUpdateButton.name = nameof(checkForUpdateButton);
                checkForUpdateButton.OnClick.AddListener(controller.ForceCheckForUpdate);
                // Update check in progress
                updateCheckInProgress = UIRect.Create<UIRect>(mainInfoBackgroundLeft.transform, nameof(updateCheckInProgress));
                // Provisional size only, because LayoutLeft resizes this row once the label has
                // been measured.
                updateCheckInProgress.Size = new Vector2(mainInfoBackgroundLeft.Width, 44);
                // Placeholder for the waiting indicator
                waitingIndicatorPlaceholder = UIRect.Create<UIRect>(updateCheckInProgress.transform, nameof(waitingIndicatorPlaceholder));
                waitingIndicatorPlaceholder.Size = new Vector2(33, 33);
                // waiting indicator
                waitingIndicator = UIRect.Create<UIWaitingIndicatorView>(nameof(waitingIndicator));
                waitingIndicator.SetTarget(waitingIndicatorPlaceholder);
                waitingIndicator.BackgroundColor = Colors.White0;
                waitingIndicator.Show();
                // update check in progress label
                updateCheckInProgressLabel = LabelFactory.Create(updateCheckInProgress.transform, regularSize, Fonts.WorkSansBold);
                updateCheckInProgressLabel.name = nameof(updateCheckInProgressLabel);
                updateCheckInProgressLabel.Text = I18n.Other.Get("aboutCheckForUpdateLabel");
                // up to date label
                upToDateLabel = LabelFactory.Create(mainInfoBackgroundLeft.transform, largeSize, Fonts.WorkSansBlack);
                upToDateLabel.name = nameof(upToDateLabel);
                upToDateLabel.Text = I18n.Other.Get("aboutApplicationUpToDateLabel");
                upToDateLabel.Color = Colors.White;
                upToDateLabel.TrimSize(contentWidth);
                // create new version available
                newVersionAvailable = UIRect.Create<UIRect>(mainInfoBackgroundLeft.transform);
                newVersionAvailable.name = nameof(newVersionAvailable);
                // Provisional size only, because LayoutLeft recalculates it from the label and
                // button.
                newVersionAvailable.Size = new Vector2(mainInfoBackgroundLeft.Width, 44);
                // label
                newVersionLabel = LabelFactory.Create(newVersionAvailable.transform, regularSize, Fonts.WorkSansBold);
                newVersionLabel.name = nameof(newVersionLabel);
                newVersionLabel.Color = Colors.White;
                newVersionLabel.Text = I18n.Other.Get("aboutNewVersionAvailableLabel");
                newVersionLabel.TrimSize();
                // button
                updateButton = ButtonFactory.CreateGreen(
                    newVersionAvailable.transform, 
                    I18n.General.Get("updateButton"), 
                    size: ButtonSize.Plain, 
                    style: ButtonStyle.Plain);
                updateButton.name = nameof(updateButton);
                updateButton.SetPreferredWidth();
                updateButton.OnClick.AddListener(controller.OpenUpdateScreenOrStore);
            }

            mainInfoBackgroundLeft.Size = new Vector2(TopFramesWidth, TopFramesHeight);
        }
        /// <summary>
        /// Layout the left column content
        /// </summary>
        /// <param name="contentHeight">Height of column content</param>
        private void LayoutLeft(float contentHeight)
        {
            // This uses the same centring as the right column, so both columns start their content
            // at matching offsets when their heights are equal.
            developedTitleLabel.Layout(0.5f, 0f, 0.5f, 0f, 0f, (TopFramesHeight - contentHeight) / 2);
            companyLabel.Layout(0.5f, 0f, 0.5f, 0f, 0f, developedTitleLabel.Bottom + sp24);
            moreInfoTitleLabel.Layout(0.5f, 0f, 0.5f, 0f, 0f, companyLabel.Bottom + sp16);
            moreInfoLinkLabel.Layout(0.5f, 0f, 0.5f, 0f, 0f, moreInfoTitleLabel.Bottom);
            thirdPartyLibrariesLabel.Layout(0.5f, 0f, 0.5f, 0f, 0f, moreInfoLinkLabel.Bottom + sp16);
            thirdPartyLinkLabel.Layout(0.5f, 0f, 0.5f, 0f, 0f, thirdPartyLibrariesLabel.Bottom);
            versionTitleLabel.Layout(0.5f, 0f, 0.5f, 0f, 0f, thirdPartyLinkLabel.Bottom + sp40);
            versionLabel.Layout(0.5f, 0f, 0.5f, 0f, 0f, versionTitleLabel.Bottom + sp16);

            // update layout
            if (controller.UpdateSupported)
            {
                updateCheckInProgressLabel.TrimSize();
                newVersionLabel.TrimSize();
                // The container is sized to fit the wider of the label and button, and stacks them
                // with an 8 gap: label height + 8 + button height. The button is then placed
                // directly under the label, so the 8 pixels end up below the button rather than
                // between them.
                newVersionAvailable.Size = new Vector2(Mathf.Max(updateButton.Width, newVersionLabel.Width), updateButton.Height + sp8 + newVersionLabel.Height);
                newVersionLabel.Top = 0;
                newVersionLabel.CenterX = newVersionAvailable.Width * 0.5f;
                updateButton.Top = newVersionLabel.Bottom;
                updateButton.CenterX = newVersionAvailable.Width * 0.5f;
                // The row width is the indicator width (33) + 8 + label width. Its height is fixed
                // at 40, even though the view was created 44 high.
                updateCheckInProgress.Size = new Vector2(waitingIndicatorPlaceholder.Width + sp8 + updateCheckInProgressLabel.Width, 40);
                updateCheckInProgressLabel.Left = waitingIndicatorPlaceholder.Right + sp8;
                updateCheckInProgressLabel.CenterY = waitingIndicatorPlaceholder.CenterY;
                // The check button, up-to-date label, new-version view and progress row all sit in
                // the same slot under the version label. Update() shows only one of them at a
                // time.
                checkForUpdateButton.Layout(0.5f, 0f, 0.5f, 0f, 0f, versionLabel.Bottom + sp16);
                // This is anchored at the right edge, not centred like its siblings.
                upToDateLabel.Layout(1f, 0f, 1f, 0f, 0f, versionLabel.Bottom + sp22);
                newVersionAvailable.Layout(0.5f, 0f, 0.5f, 0f, 0f, versionLabel.Bottom + sp8);
                updateCheckInProgress.Layout(0.5f, 0f, 0.5f, 0f, 0f, versionLabel.Bottom + sp22);
            }
        }
        #endregion

        /// <summary>
        /// Create 3rd party license label
        /// </summary>
        protected virtual void CreateThirdPartyLinkLabel()
        {
            thirdPartyLinkLabel.Text = "https://links.example/third-party-libraries";
            thirdPartyLinkLabel.TrimSize(contentWidth);
            thirdPartyLinkLabel.TextComponent.raycastTarget = true;
            thirdPartyButton = thirdPartyLinkLabel.AddComponent<Button>();
            thirdPartyButton.onClick.AddListener(AboutScreenController.OpenThirdPartyLibraries);
            thirdPartyLinkLabel.AddComponent<MouseOverPointer>();
        }
        /// <summary>
        /// Create Deactivate account link label
        /// </summary>
        protected virtual void CreateDeactivateAccountLinkLabel()
        {
            // This can be called, including by overrides, on platforms where the deactivate label
            // was never created, so it returns without doing anything there.
            if (deactivateAccountButton == null)
            {
                return;
            }

            deactivateAccountButton.Text = I18n.Other.Get("aboutDeactivateAccount");
            deactivateAccountButton.TrimSize(contentWidth);
            deactivateAccountButton.TextComponent.raycastTarget = true;
            Button button = deactivateAccountButton.AddComponent<Button>();
            button.onClick.AddListener(controller.OpenDeactivateAccountUrl);
            deactivateAccountButton.AddComponent<MouseOverPointer>();
        }
        /// <summary>
        /// Create Support address link label
        /// </summary>
        private void CreateMailLinkLabel()
        {
            mailValueLabel = LabelFactory.Create(mainInfoBackgroundRight.transform, regularSize, Fonts.WorkSansBold);
            mailValueLabel.name = nameof(mailValueLabel);
            mailValueLabel.Color = Colors.White40;
            mailValueLabel.Text = SupportMail;
            mailValueLabel.TrimSize(contentWidth);
            // The label needs to receive raycasts for the added Button to get clicks. The link
            // labels set up in the other methods follow the same pattern.
            mailValueLabel.TextComponent.raycastTarget = true;
            mailValueLabel.AddComponent<MouseOverPointer>();
            Button button = mailValueLabel.AddComponent<Button>();
            button.onClick.AddListener(AboutScreenController.OpenSupportMail);
        }

        /// <inheritdoc />
        protected override void Update()
        {
            base.Update();

            if (IsRateUsButtonAnimated)
            {
                AnimateRateUs();
            }

            // Without update support none of the update views were created, so touching them below
            // would dereference null fields.
            if (!controller.UpdateSupported)
            {
                return;
            }

            // Capture the previous visibility so navigation is rebuilt only when it actually
            // changes, not on every frame.
            bool wasActive = checkForUpdateButton.Active;
            // Re-evaluated every frame, so the button disappears while a check runs or once a
            // result is downloaded. The UpdateSupported term is always true here because of the
            // early return above.
            checkForUpdateButton.Active = controller.UpdateSupported && !controller.UpdateCheckInProgress && !controller.UpdateDownloaded;
            CheckUpdateNavigation(wasActive, checkForUpdateButton.Active);

            updateCheckInProgress.Active = controller.UpdateCheckInProgress;

            // "Up to date" is shown only after a result is downloaded and it says no newer version
            // exists. Before the first check both this label and the new-version view stay hidden.
            upToDateLabel.Active = controller.IsApplicationUpToDate && controller.UpdateDownloaded;

            wasActive = newVersionAvailable.Active;
            // Mutually exclusive with upToDateLabel: both need UpdateDownloaded, and they differ
            // only in IsApplicationUpToDate.
            newVersionAvailable.Active = !controller.IsApplicationUpToDate && controller.UpdateDownloaded;
            CheckUpdateNavigation(wasActive, newVersionAvailable.Active);
        }

        private void AnimateRateUs()
        {
            if (null != rateUsButton)
            {
                // Animate alpha on target button
                float t = Mathf.PingPong(Time.time, 0.7f);
                float a = Mathf.Lerp(0.8f, 1f, t);
                rateUsButton.Alpha = a;

                // Animate scale on image
                float maxScale = 1.1f;
                // If LayoutRateUs has not run yet, the current scale is captured here as the
                // baseline, so the lerp never runs between two zero ends.
                if (originRateUsScale == Vector2.zero)
                {
                    originRateUsScale = rateUsButton.transform.localScale;
                }
                float curScaleX = Mathf.Lerp(originRateUsScale.x, originRateUsScale.x * maxScale, t);
                float curScaleY = Mathf.Lerp(originRateUsScale.y, originRateUsScale.y * maxScale, t);

                // Give a little rotation wiggle.
                const int rotationSpeed = 50;
                // Rotates the icon continuously by 50 degrees per second clockwise. The angle
                // builds up and is never reset.
                rateUsButton.Image.transform.Rotate(0, 0, Time.deltaTime * -rotationSpeed);

                rateUsButton.transform.localScale = new Vector3(curScaleX, curScaleY);

                // Manual layout position because we want to overflow the scroll view
                rateUsButton.CenterX = Platform.IsIos ? mainInfoBackgroundRight.CenterX : CenterX;
                // This overrides the Top set in LayoutRateUs every frame while animating, and
                // marks layout dirty each frame, so LayoutChildren keeps running.
                rateUsButton.CenterY = mainInfoBackgroundRight.Bottom + 45;
                NeedsLayoutChildren = true;
            }
        }

        /// <summary>
        /// Check whether update navigation needs reset
        /// </summary>
        private void CheckUpdateNavigation(bool wasActive, bool isActive)
        {
            if (wasActive == isActive)
            {
                return;
            }
            SetupNavigation();
        }

        private UIView CreateBackground(string gaName)
        {
            UIView view = UIRect.Create<UIView>(transform, gaName);
            view.SetCornerRadius(16);
            view.BackgroundColor = Colors.White8;
            return view;
        }

        #region Layout

        /// <inheritdoc />
        protected override void LayoutChildren()
        {
            base.LayoutChildren();

            LayoutHeader();

            // Heights must be measured before UpdateBackgroundColumnsHeight. The column layouts
            // then rely on the resulting TopFramesHeight to centre their content.
            int leftHeight = GetLeftColumnHeight();
            int rightHeight = GetRightColumnHeight();

            UpdateBackgroundColumnsHeight(leftHeight, rightHeight);
            // Both columns are placed relative to logo.Bottom, so LayoutHeader must run first.
            LayoutBackgroundColumns();
            LayoutLeft(leftHeight);
            LayoutRight(rightHeight);
            // LayoutRateUs reads mainInfoBackgroundRight.Bottom, so it must run after the columns
            // are sized and positioned.
            LayoutRateUs();
            // This is placed under the left column, so the column must already be laid out.
            LayoutDeactivateAccountBackground();
        }
        /// <summary>
        /// Layout the header items
        /// </summary>
        protected virtual void LayoutHeader()
        {
            title.Size = new Vector2(Width, 32);
            title.Layout(0.5f, 0f, 0.5f, 0f, 0f, 0f);
            // The logo is placed 112 below the top, below the 32-high title. The columns then
            // start 40 under the logo.
            logo.Layout(0.5f, 0f, 0.5f, 0f, 0f, sp112);
        }
        /// <summary>
        /// Update backgroundcolumns height
        /// </summary>
        /// <param name="leftHeight">Left column height</param>
        /// <param name="rightHeight">Right column height</param>
        protected virtual void UpdateBackgroundColumnsHeight(int leftHeight, int rightHeight)
        {

            // The columns never shrink below MinTopFrameHeight, and both always share the taller
            // height so they line up. With left 300 and right 250, the max is 406, and adding
            // spacing twice gives a frame height of 454.
            float height = Mathf.Max(new int[] { leftHeight, rightHeight, MinTopFrameHeight});
            // The content is centred vertically inside this frame by (TopFramesHeight -
            // contentHeight) / 2, so adding 2 * spacing leaves at least 24 above and below. With
            // height 406 and content 300, the first label starts at (454 - 300) / 2 = 77.
            TopFramesHeight = Mathf.RoundToInt(height + spacing + spacing);
            mainInfoBackgroundLeft.Size = new Vector2(TopFramesWidth, TopFramesHeight);
            mainInfoBackgroundRight.Size = new Vector2(TopFramesWidth, TopFramesHeight);
        }
        /// <summary>
        /// Layout the background columns
        /// </summary>
        protected virtual void LayoutBackgroundColumns()
        {
            mainInfoBackgroundLeft.Layout(0.5f, 0f, 1f, 0f, 0f, logo.Bottom + sp40);
            // The left frame's right edge sits halfSpacing left of screen centre, and the right
            // frame starts halfSpacing right of it. That leaves a 24 gap between the columns.
            mainInfoBackgroundLeft.Right = Width * 0.5f - halfSpacing;
            mainInfoBackgroundRight.Layout(0.5f, 0f, 0f, 0f, 0f, logo.Bottom + sp40);
            mainInfoBackgroundRight.Left = Width * 0.5f + halfSpacing;
        }
        /// <summary>
        /// Layout the Deactivate account background
        /// </summary>
        protected virtual void LayoutDeactivateAccountBackground()
        {
            if (deactivateAccountBackground != null)
            {
                deactivateAccountBackground.Height = BottomFrameHeight;
                deactivateAccountBackground.Width = mainInfoBackgroundLeft.Width;
                deactivateAccountBackground.Top = mainInfoBackgroundLeft.Bottom + spacing;
                deactivateAccountBackground.CenterX = mainInfoBackgroundLeft.CenterX;
                // The label is positioned in the background's local space, so half of its size
                // puts the label in the centre.
                deactivateAccountButton.Center = deactivateAccountBackground.Size / 2;
            }
        }


        /// <summary>
        /// Navigation for keyboard (hardware on mac/tv)
        /// </summary>
        protected virtual void SetupNavigation()
        {
            // When keyboard navigation is disabled, nothing is rebuilt, including the calls from
            // CheckUpdateNavigation.
            if (!navigation.enabled)
            {
                return;
            }

            navigation.Clear();
            
            var closeNode = navigation.Add(title.CloseButton.ButtonComponent);
            navigation.Default = closeNode;
            
            navigation.UpdateTopology();
        }

        /// <summary>
        /// Content height of the left column
        /// </summary>
        private int GetLeftColumnHeight()
        {
            // This sum has to match the gaps used in LayoutLeft (24, 16, 0, 16, 0, 40, 16).
            // Otherwise the vertical centring drifts. The update area counts as
            // updateCheckInProgress's height, though the other update views placed below the
            // version label can be taller.
            return Mathf.RoundToInt(developedTitleLabel.Height + sp24 +
                                    companyLabel.Height + sp16 +
                                    moreInfoTitleLabel.Height +
                                    moreInfoLinkLabel.Height + sp16 +
                                    thirdPartyLibrariesLabel.Height +
                                    thirdPartyLinkLabel.Height + sp40 +
                                    versionTitleLabel.Height + sp16 +
                                    versionLabel.Height +
                                    (controller.UpdateSupported ? updateCheckInProgress.Height : 0));
        }
        /// <summary>
        /// Content height of the right column
        /// </summary>
        private int GetRightColumnHeight()
        {
            // This mirrors the gaps in LayoutRight. The help button and its 24 gap are counted
            // only while the button is active, which it is not on tvOS.
            return Mathf.RoundToInt(customerCareLabel.Height + sp24 +
                                    supportInfoDescriptionLabel.Height + sp8 +
                                    mailValueLabel.Height +
                                    (getHelpButton.Active ? sp24 + getHelpButton.Height : 0));
        }
        #endregion

        /// <summary>
        /// Initialize rate us
        /// </summary>
        protected void InitializeRateUs()
        {
            rateUsButton = ButtonFactory.Design3.Create(
                transform,
                "rateUsButton",
                ButtonStyles.Accent.Small,
                I18n.Get("RateUsTitle"),
                icon: Resources.Load<Sprite>("Images/Design3/icon-sydenor"),
                action: controller.OpenRateUs);
            // A centred pivot lets the icon rotate and scale around its middle rather than a
            // corner.
            rateUsButton.Image.RectTransform.pivot = new Vector2(0.5f, 0.5f);
            // The button is created on every platform but shown only on mobile, so LayoutRateUs
            // can always dereference it.
            rateUsButton.Active = Platform.IsMobile;
        }
        
        /// <summary>
        /// Layout Rate Us
        /// </summary>
        protected void LayoutRateUs()
        {
            rateUsButton.CenterX = Platform.IsIos ? mainInfoBackgroundRight.CenterX : CenterX;
            rateUsButton.Top = mainInfoBackgroundRight.Bottom + 20;

            // The first laid-out scale is captured once and used as the baseline. A zero value
            // means it has not been captured yet.
            if (originRateUsScale == Vector2.zero)
            {
                originRateUsScale = rateUsButton.transform.localScale;
            }
        }
    }
}
