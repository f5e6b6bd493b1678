/*
 * This is a full-screen onboarding carousel with previous and next buttons, page indicator bars, a
 * sign-in button that closes the screen, a logo and a language dropdown. Awake attaches
 * LoginOnboardingController. Initialize builds the controls and then asks the controller for its
 * pages, which come back one at a time through AddPageData; each adds a page and a matching
 * indicator bar. Paging keeps the highlighted bar in step with the page view, and UpdateNavigation
 * links the buttons for directional focus.
 */
namespace Sydenor.UI.Login.Onboarding
{
    using System.Collections.Generic;
    using Common;
    using Common.Consts;
    using Common.Factories;
    using Common.Navigation;
    using Common.ScreenSystem;
    using Common.Styles;
    using Sydenor.Backend.Translation;
    using global::PeldaRia.UI;
    using global::PeldaRia.UI.Dropdown;
    using global::PeldaRia.UI.PageView;
    using global::PeldaRia.Utils;
    using SignUp;
    using UnityEngine;

    public class LoginOnboardingScreenBase : BaseSignUpScreen, IScaling<DashboardScaling>
    {
        private const string SydenorLogoPath = "Images/sydenorLogoSmall";
        private const string prevButtonIcon = "Images/Design3/arrow-left";
        private const string nextButtonIcon = "Images/Design3/arrow-right";

        public UIButton PrevButton { get; private set; }
        public UIButton NextButton { get; private set; }

        protected LoginOnboardingController ScreenController;
        protected UIDropdown LanguageDropdown;
        protected UIRawImage SydenorLogoImage;
        
        private UINavigation navigation;
        private UIPageView pageView;
        private UIButton signInButton;
        private List<UIView> indicatorBars = new List<UIView>();

        protected override void Awake()
        {
            base.Awake();

            // The controller is attached here; Initialize later uses it for the dropdown handler
            // and for the page data.
            ScreenController = AddComponent<LoginOnboardingController>();
        }

        protected override void Start()
        {
            base.Start();

            // UpdateNavigation does nothing while the navigation component is missing or disabled.
            UpdateNavigation();
        }

        protected override void Initialize()
        {
            base.Initialize();
            
            navigation = AddComponent<UINavigation>();

            Size = new Vector2(Width, Height);

            pageView = Create<UIPageView>(transform);
            pageView.SetCornerRadius(16);
            pageView.BackgroundColor = Colors.DarkGray;
            pageView.MaskChildren = true;

            PrevButton = ButtonFactory.Design3.Create(pageView.transform, "PrevButton",  ButtonStyles.PageViewButton, 
                icon:Resources.Load<Sprite>(prevButtonIcon));
            PrevButton.LeftInset = 16;
            PrevButton.Size = new Vector2(88, 88);
            PrevButton.Image.Size = new Vector2(28, 28);
            // A radius of half the height turns the 88 by 88 button into a circle.
            PrevButton.SetCornerRadius(PrevButton.Height / 2);
            PrevButton.OnClick.AddListener(PrevPage);

            NextButton = ButtonFactory.Design3.Create(pageView.transform, "NextButton", 
                ButtonStyles.PageViewButton, icon: Resources.Load<Sprite>(nextButtonIcon));
            NextButton.LeftInset = 16;
            NextButton.Size = new Vector2(88, 88);
            NextButton.Image.Size = new Vector2(28, 28);
            NextButton.SetCornerRadius(NextButton.Height / 2);
            NextButton.OnClick.AddListener(NextPage);

            signInButton = ButtonFactory.Design3.Create(pageView.transform, "signInButton",
                ButtonStyles.Accent.XLarge, I18n.Get("LoginToSydenorTitleLabel"));
            signInButton.OnClick.AddListener(Close);

            SydenorLogoImage = Create<UIRawImage>(transform);
            SydenorLogoImage.Texture = Resources.Load<Texture2D>(SydenorLogoPath);
            SydenorLogoImage.Size = new Vector2(238, 34);

            LanguageDropdown = DropdownFactory.Create(RectTransform, "LanguageDropdown");
            LabelFactory.Design3.Style(LanguageDropdown.Label, LabelStyles.Text24Bold);
            LanguageDropdown.Label.Alignment = TextAnchor.MiddleCenter;
            // The dropdown rows are the long language names, and the preselected row is the
            // current language's position in that list.
            LanguageDropdown.SetItems(I18n.Instance.SupportedLangLongs);
            LanguageDropdown.SelectedIndex = I18n.Instance.SupportedLangLongs.IndexOf(I18n.Instance.LangLong);
            // The listener is attached only after the initial selection is set. It passes the row
            // index to LanguageChanged, which maps it into SupportedLangs by position.
            LanguageDropdown.OnValueChanged.AddListener(ScreenController.LanguageChanged);

            // This must come last, because the controller calls back into AddPageData, which needs
            // pageView.
            ScreenController.LoadPageData();
        }

        public void AddPageData(LoginOnboardingController.PageData pageData)
        {
            var page = Create<LoginOnboardingPage>();
            page.SetData(pageData.ImagePath, I18n.Get(pageData.Title), I18n.Get(pageData.Subtitle));
            pageView.AddPage(page);
            // Adding one bar per page keeps indicatorBars indexed like the pages, which
            // UpdateIndicator relies on.
            CreateIndicatorBar();
        }

        public void NextPage()
        {
            pageView.ShowNextPage();
            UpdateIndicator();
        }

        public void PrevPage()
        {
            pageView.ShowPreviousPage();
            UpdateIndicator();
        }

        protected override void UpdateNavigation()
        {
            if (navigation == null || !navigation.enabled)
            {
                return;
            }

            navigation.Clear();
            var prevBtn = navigation.Add(PrevButton.ButtonComponent);
            var nextBtn = navigation.Add(NextButton.ButtonComponent);
            var signInBtn = navigation.Add(signInButton.ButtonComponent);
            var language = navigation.Add(LanguageDropdown.ButtonComponent);
            // Prev and next move to each other, down to sign-in and up to the dropdown; the
            // dropdown and sign-in both lead back to next.
            prevBtn.Right(nextBtn).Down(signInBtn).Up(language);
            nextBtn.Left(prevBtn).Down(signInBtn).Up(language);
            language.Down(nextBtn);
            signInBtn.Up(nextBtn);

            navigation.Default = signInBtn;
            
            navigation.UpdateTopology();
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();
            
            LanguageDropdown.Size = new Vector2(210, 72);
            LanguageDropdown.Top = 40;
            LanguageDropdown.Right = Width - 40;
            LanguageDropdown.SetCornerRadius(LanguageDropdown.Height/2);
            
            SydenorLogoImage.CenterY = LanguageDropdown.CenterY;
            SydenorLogoImage.Left = 40;
            
            pageView.Size = Size;

            PrevButton.CenterY = pageView.CenterY;
            PrevButton.Left = 40;

            NextButton.CenterY = pageView.CenterY;
            NextButton.Right = Width - 40;
            
            signInButton.Width = 400;
            signInButton.CenterX = pageView.CenterX;
            signInButton.Bottom = Height - 40;
            
            // Each page gets an 80-wide bar plus 8 of spacing, 88 in all. With three pages the row
            // is 264 wide, starts at (Width - 264) / 2, sits 64 above the sign-in button's top and
            // is 8 high.
            HorizontalLayout.LayoutGroup(indicatorBars, new Rect((Width - pageView.PageCount * 88) / 2, signInButton.Top - 64, pageView.PageCount * 88, 8), 8,
                HorizontalAlignment.Center);
            UpdateIndicator();
        }

        private void CreateIndicatorBar()
        {
            var bar = Create<UIView>(pageView.transform);
            bar.Size = new Vector2(80f, 8f);
            bar.SetCornerRadius(bar.Height / 2);
            bar.BackgroundColor = Colors.Design3.Background.Inset;
            indicatorBars.Add(bar);
        }

        private void UpdateIndicator()
        {
            // Every bar is reset to the subtle colour and then only the current page's bar is
            // highlighted; new bars stay highlighted until this first runs.
            foreach (var item in indicatorBars)
            {
                item.BackgroundColor = Colors.Design3.Background.Subtle;
            }

            indicatorBars[pageView.CurrentPage].BackgroundColor = Colors.Design3.Background.Inset;
            NeedsLayoutChildren = true;
        }
    }
}
