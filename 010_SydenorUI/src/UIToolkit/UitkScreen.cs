using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Caliburn.Micro;
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.ContentProvider.Messages;
using Sydenor.Backend.Settings;
using Sydenor.Backend.Translation;
using Sydenor.Backend.User;
using Sydenor.UI.Common;
using Sydenor.UI.Common.Content.Screens;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.UIToolkit.Common.Analytics;
using Sydenor.UI.UIToolkit.Common.Dialogs;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Dropdown;
using Sydenor.UI.UIToolkit.Common.Elements.Scrollers;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Common.Navigation;
using PeldaRia.Analytics;
using PeldaRia.Analytics.Common;
using PeldaRia.Analytics.Model;
using PeldaRia.Common;
using PeldaRia.Logging;
using PeldaRia.Utils.Units;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit {
    public class UitkScreen : MonoBehaviour, IScreen, IHandle<SelectedLanguageChangedMessage>, IHandle<ContainerUpdatedMessage>
    {
        protected static readonly NLog.ILogger Log = SydenorLogger.GetLogger();
        private const string DialogBackgroundUssClassName = "dialog-background";
        string IScreen.name {
            get => name;
            set => name = value;
        }

        Transform IScreen.transform => transform;

        GameObject IScreen.gameObject => gameObject;
        /// <summary>
        /// analytic path and screen name
        /// </summary>
        public virtual string AnalyticName => ScreenAnalytics?.AnalyticPath ?? GetType().Name;

        public IAddressableViewAnalyticsData ScreenAnalytics { get; protected set; }

        private List<VisualElement> elementsWithTooltip;

        private static readonly
            Dictionary<UitkScreen, IPanel> Panels = new();
        [Serializable]
        public struct TooltipItem
        {
            public string Name;
            public VisualTreeAsset Asset;
        }

        protected UIDocument document;
        protected VisualElement root;
        private VisualElement backgroundElement;

        public UitkScreenController BaseController { get; private set; }
        public VisualElement RootVisualElement => root;

        public bool IsOverlayScreen { get; set; }
        public bool Active {
            get => root.GetDisplay();
            set => root.SetDisplay(value);
        }
        public bool KeepActive { get; set; }
        public bool IsOnTop => this == Screens.TopScreen;

        private UitkNavigation navigation;
        private Tooltip tooltipElement;
        public UitkDialog CurrentDialog => modalDialog;

        public Tooltip Tooltip {
            get {
                if (tooltipElement == null) {
                    tooltipElement = new Tooltip();
                    root.Add(tooltipElement);
                }

                return tooltipElement;
            }
        }

        public PanelSettings Panel => document.panelSettings;

        [SerializeField] protected VisualTreeAsset screenAsset;
        [SerializeField] protected TooltipItem[] tooltipAssets;

        private UitkDialog modalDialog;
        private IDropdown dropDown;

        protected IAnalyticEventManager analyticsService;
        protected IEventAggregator messenger;
        public UnitSystem UnitSystem { get; private set; }

        protected Vector2 VerticalAutoscrollMargins {
            get => navigation.VerticalAutoscrollMargins;
            set => navigation.VerticalAutoscrollMargins = value;
        }

        protected Vector2 HorizontalAutoscrollMargins {
            get => navigation.HorizontalAutoscrollMargins;
            set => navigation.HorizontalAutoscrollMargins = value;
        }

        protected virtual bool ApplySafeLeftOffset => false;
        protected virtual bool ApplySafeRightOffset => false;

        public static UitkScreen GetScreen(IPanel panel) {
            return Panels.FirstOrDefault(x => x.Value == panel).Key;
        }

        protected virtual void Awake() {
            BaseController = CreateController();
            analyticsService = IoC.Get<IAnalyticEventManager>();
            messenger = IoC.Get<IEventAggregator>();
            if (this != null) {
                // listen when any part of UI changes language using Caliburn.Micro
                messenger.SubscribeBeginOnUIThread(this);
            }

            document = UitkScreensManager.Instance.InitScreenUI(this, screenAsset);
            navigation = new UitkNavigation(document.rootVisualElement);
            navigation.OnCancelPressed += OnEscape;
            navigation.Highlight.OnFocusChanged += OnFocusedElementChanged;

            Initialize();
        }

        protected void Initialize() {
            ScreenAnalytics = new BasicAddressableViewAnalyticsData(AnalyticName, AnalyticsComponentType.View);
            gameObject.layer = 5;
            UnitSystem = IoC.Get<IUserProfileManager>().GetUser().UnitSystem;
        }

        protected virtual UitkScreenController CreateController() => gameObject.AddComponent<UitkScreenController>();

        protected virtual void OnEnable() {
            LoadViews();
            Panels[this] = root.panel;

            this.AutomaticTranslation();
            AutomaticTooltipHookup(root);
            ProtectTextElements(root);
            ScrollViewHookup();

            navigation.Clear();
            navigation.UpdateScreenRoot(root);

            using (var setup = navigation.GetSetup())
                SetUpNavigation(setup);

            navigation.ScanHierarchy();
            navigation.RefreshOrFocusDefault();

            ApplySafeOffset();
            root.schedule.Execute(ApplySafeOffset).Every(0L);
        }

        protected virtual void Update() { }

        protected void OnDestroy() {
            messenger?.Unsubscribe(this);
            Panels.Remove(this);
            navigation.TearDown();
        }

        public virtual void Close() {
            if (this == null) {
                return;
            }

            navigation.Hide();
            gameObject.GetComponent<UitkScreenController>()?.OnClose();
            UIController.Instance.ScreenStack.Remove(this);
        }

        protected virtual void LoadViews() {
            if (document != null) {
                root = document.rootVisualElement;
            }

            backgroundElement = root.AssertQ("ScreenBackground");
        }

        protected virtual void SetUpNavigation(INavigationSetup navigation) { }

        public void SetNavigationActive() {
            StartCoroutine(SetNavigationActiveDelayed());
        }

        private IEnumerator SetNavigationActiveDelayed() {
            yield return new WaitForEndOfFrame(); // give UIElements time to arrange themselves after enabling / position change
            yield return new WaitForEndOfFrame(); // wait for the input manager update
            if (this == null || !IsOnTop) {
                yield break;
            }

            if (modalDialog != null) {
                UitkNavigation.ActiveNavigation = modalDialog.Navigation;
                modalDialog.Navigation.FocusDefault();
            }
            else if (dropDown != null) {
                UitkNavigation.ActiveNavigation = dropDown.Navigation;
                dropDown.Navigation.FocusDefault();
            }
            else {
                UitkNavigation.ActiveNavigation = navigation;
            }
        }

        public void ReScan() {
            navigation.Clear();
            using (var setup = navigation.GetSetup())
                SetUpNavigation(setup);

            navigation.ScanHierarchy();
            navigation.RefreshOrFocusDefault();
            this.AutomaticTranslation();
            AutomaticTooltipHookup(root);
            ProtectTextElements(root);
            ScrollViewHookup();
        }

        public void Focus(VisualElement target, bool forceActivate = false) {
            if (modalDialog != null) {
                modalDialog.Navigation.Focus(target, forceActivate);
            }
            else if (dropDown != null) {
                dropDown.Navigation.Focus(target, forceActivate);
            }
            else {
                navigation.Focus(target, forceActivate);
            }
        }

        /// <summary>
        /// Focuses the first of the targets that can take the focus, in their priority order.
        /// </summary>
        public void Focus(UitkNavigation.NavTarget target, bool forceActivate = false) {
            if (modalDialog != null) {
                modalDialog.Navigation.Focus(target, forceActivate);
            }
            else if (dropDown != null) {
                dropDown.Navigation.Focus(target, forceActivate);
            }
            else {
                navigation.Focus(target, forceActivate);
            }
        }

        public void FocusDefault() => navigation.FocusDefault();

        public void RefreshOrFocusDefault() => navigation.RefreshOrFocusDefault();

        /// Usually means user tried to close a dialog/screen pressing key
        public virtual void OnEscape() { }

        /// <summary>
        /// Called each time this screen becomes the top of the screen stack; pushed is false when it
        /// shows again after a screen above it closed.
        /// </summary>
        public virtual void OnScreenAppeared(bool pushed) { }

        public void ShowDialog(UitkDialog dialog, bool showCloseButton = true) {
            if (modalDialog != null) {
                if (dialog == modalDialog) {
                    return;
                }

                Log.Warn("Modal dialog {old} was not properly closed, but replaced with {new}", modalDialog.GetType().Name, dialog.GetType().Name);
                HideDialog(modalDialog);
            }

            if (dropDown != null) {
                Log.Info("Dropdown {dropdown} was automatically closed by {dialog}", dropDown.Element.name, dialog.GetType().Name);
                HideDropdown();
            }

            dialog.CloseActionInternal = () => HideDialog(dialog);
            LoadDialogBackground(showCloseButton, dialog.OnClose, dialog.Style, dialog.Root);
            dialog.ReScan();
            modalDialog = dialog;
            if (IsOnTop) {
                SetNavigationActive();
            }
        }

        private void LoadDialogBackground(bool showCloseButton, Action onClose, UitkDialog.PlacementStyle? style, VisualElement content) {
            var wrapper = UitkScreensManager.ModalBackgroundAsset.Instantiate();
            var background = wrapper.Q<VisualElement>("Background");
            background.AddToClassList("disallow-hierarchy-discovery");
            background.AddToClassList(DialogBackgroundUssClassName);
            if (style.HasValue) {
                if (style.Value.Alignment.HasValue) {
                    background.style.justifyContent = style.Value.Alignment.Value;
                }

                if (style.Value.OverlayColor.HasValue) {
                    background.style.backgroundColor = style.Value.OverlayColor.Value;
                }

                if (style.Value.VerticalPadding.HasValue) {
                    background.style.paddingTop = background.style.paddingBottom = style.Value.VerticalPadding.Value;
                }
            }

            var closeButton = wrapper.AssertQ<Button>("CloseButton");
            closeButton.Clicked(() => {
                onClose();
                HideCurrentDialog();
            });

            closeButton.SetDisplay(showCloseButton);

            root.Add(background);
            background.Add(content);
            closeButton.BringToFront();
        }

        public void ShowDropdown(IDropdown dropdown, Action onClose) {
            if (dropdown == null) {
                return;
            }
            if (dropDown != null) {
                HideDropdown();
            }
            var background = new VisualElement { name = "DropdownBackground" };
            background.AddToClassList("disallow-hierarchy-discovery");
            background.style.position = Position.Absolute;
            background.style.left = background.style.right = background.style.bottom = background.style.top = 0;
            background.Clicked(() => HideDropdown());

            root.Add(background);
            background.Add(dropdown.Element);
            dropdown.OnCloseAction = onClose;
            dropdown.CloseDropdown = HideDropdown;
            dropdown.ReScan();
            dropdown.RefreshPlacement();
            dropDown = dropdown;
            if (IsOnTop) {
                SetNavigationActive();
            }

            if (dropDown.AnalyticsName != null) {
                $"{AnalyticName}/dropdown".Fire("show-dropdown/" + dropDown.AnalyticsName);
            }
        }

        public void HideDropdown() {
            root.Remove(dropDown?.Element?.parent);
            dropDown?.OnCloseAction?.Invoke();
            dropDown = null;
            if (IsOnTop) {
                SetNavigationActive();
            }
        }

        public void HideCurrentDialog() => HideDialog(CurrentDialog);

        public void HideDialog(UitkDialog dialog) {
            if (dialog == null || dialog != modalDialog) {
                return;
            }

            root.Remove(dialog.Root.parent);
            modalDialog = null;
            dialog.Lifetime.TrySetResult(dialog.DialogResult);
            if (IsOnTop) {
                SetNavigationActive();
            }
        }

        protected void AutomaticTranslation() {
            AutomaticTranslation(root);
        }

        public static void AutomaticTranslation(VisualElement rootElement) {
            // component should contain something like "Resources/Localization/Pages/MyAnalysis/heading_training_indoor"
            rootElement.Query<Label>()
                .Where(x => !string.IsNullOrEmpty(x.bindingPath) && !x.ClassListContains(DialogBackgroundUssClassName))
                .ForEach(x => {
                    var upper = x.ClassListContains("uppercase");
                    var text = I18n.Get(x.bindingPath);
                    x.text = upper ? text.ToUpper() : text;
                });

            // component should contain something like "Resources/Localization/Pages/MyAnalysis/heading_training_indoor"
            rootElement.Query<Button>()
                .Where(x => !string.IsNullOrEmpty(x.bindingPath) && !x.ClassListContains(DialogBackgroundUssClassName))
                .ForEach(x => {
                    var upper = x.ClassListContains("uppercase") || x.ClassListContains("highlight") || x.ClassListContains("default") || x.ClassListContains("alternative") || x.ClassListContains("danger");
                    var text = I18n.Get(x.bindingPath);
                    x.text = upper ? text.ToUpper() : text;
                });
        }

        public static void ProtectTextElements(VisualElement rootElement) {
            var allLabels = rootElement.Query().Class(TextElement.ussClassName).OfType<TextElement>().ToList();
            foreach (var item in allLabels) {
                item.enableRichText = item.ClassListContains("rich-text-label");
            }
        }

        private void AutomaticTooltipHookup(VisualElement rootElement) {
            var tooltips = rootElement.Query()
                .Where(x => !string.IsNullOrEmpty(x.tooltip) && !x.ClassListContains(DialogBackgroundUssClassName))
                .ToList();
            TooltipSetup(tooltips);
        }

        private void TooltipSetup(List<VisualElement> tooltipElements) {
            elementsWithTooltip = tooltipElements;
            OnDetachFromPanelEventInternal(null);

            root.RegisterCallback<AttachToPanelEvent>(OnAttachToPanelEventInternal);
            root.RegisterCallback<DetachFromPanelEvent>(OnDetachFromPanelEventInternal);
            if (root.panel != null) {
                OnAttachToPanelEventInternal(null);
            }

            void OnAttachToPanelEventInternal(AttachToPanelEvent evt) {
                var ispController = InputController.Instance;
                ispController.PointMove += TooltipCheck;
            }
            void OnDetachFromPanelEventInternal(DetachFromPanelEvent evt) {
                var ispController = InputController.Instance;
                ispController.PointMove -= TooltipCheck;
            }
        }

        private void TooltipCheck() {
            if (!IsOnTop || CurrentDialog != null || elementsWithTooltip == null || elementsWithTooltip.Count == 0 || root?.panel == null) {
                return;
            }

            var mousePosition = root.panel.GetRootPointerPosition();
            foreach (var element in elementsWithTooltip) {
                if (element == null) {
                    continue;
                }

                if (element.layout.Contains(root.ChangeCoordinatesTo(element.parent, mousePosition))) {
                    OnTooltipShow(element.tooltip, element);
                    return;
                }
            }

            OnTooltipHide();
        }

        private void OnFocusedElementChanged(NavigationHighlightRect.SelectionEvent evt) {
            if (!evt.IsHighlighted || (evt.PreviousTarget != null && evt.Target != evt.PreviousTarget)) {
                OnTooltipHide();
            }

            if (evt.IsHighlighted && evt.Target != null) {
                OnTooltipShow(evt.Target.tooltip, evt.Target);
            }

            OnNavigationFocusChanged(evt);
        }

        protected virtual void OnNavigationFocusChanged(NavigationHighlightRect.SelectionEvent evt) { }

        private void OnTooltipShow(string key, VisualElement target) {
            if (string.IsNullOrEmpty(key) || target == null) {
                return;
            }

            if (Tooltip.Target == target) {
                return;
            }

            var content = GetTooltipContent(key, target);
            if (content == null) {
                return;
            }

            Tooltip.SetContent(content);
            Tooltip.Target = target;
        }

        public void TooltipRefresh(VisualElement target) {
            if (target != null && Tooltip.Target == target) {
                Tooltip.Target = null;
                OnTooltipShow(target.tooltip, target);
            }
        }

        private void OnTooltipHide() {
            if (tooltipElement != null) {
                Tooltip.Target = null;
            }
        }

        protected virtual VisualElement GetTooltipContent(string key, VisualElement target) {
            if (key.StartsWith("simple")) {
                return GetSimpleTooltipContent(key, target);
            }

            var asset = GetTooltipAsset(key);
            if (asset == null) {
                return null;
            }

            return asset.CloneTree();
        }

        protected VisualElement GetSimpleTooltipContent(string key, VisualElement target) {
            var data = key.Split('/').Select(x => x.Trim())
                .ToArray();

            static string GetText(string d) {
                if (string.IsNullOrWhiteSpace(d)) {
                    return null;
                }

                if (d.StartsWith("!")) {
                    return d.Substring(1);
                }

                return I18n.Get(d);
            }

            // rows: simple / title / text?
            if (data.Length < 2) {
                Log.Warn("Simple tooltip definition is missing localazy keys for title/text, on element {TargetPath}", target.PrintPath());
                return null;
            }

            var wrapper = UitkScreensManager.DefaultTooltip.CloneTree();
            var title = wrapper.AssertQ<Label>("Title");
            var text = wrapper.AssertQ<Label>("Text");
            title.text = GetText(data[1]);
            var txt = GetText(data.Length >= 3 ? data[2] : null);
            text.text = txt;
            text.SetDisplay(txt != null);
            return wrapper;
        }

        public VisualTreeAsset GetTooltipAsset(string name) => tooltipAssets.FirstOrDefault(x => x.Name == name).Asset;

        public void ScrollViewHookup() {
            if (Platform.IsDesktop) {
                root.Query<ScrollView>().ForEach(x => x.AddManipulator(new MouseScrollManipulator()));
            }
        }

        void IHandle<SelectedLanguageChangedMessage>.Handle(SelectedLanguageChangedMessage message) {
            this.AutomaticTranslation();
        }

        protected virtual void ApplySafeOffset() {
            if (!Active) {
                return;
            }
            if (ApplySafeLeftOffset && SafeAreaHelper.IsCutoutOnTheLeft) {
                var leftOffset = SafeAreaHelper.GetRelativeLeftOffset() * 100;
                var current = backgroundElement.style.paddingLeft == StyleKeyword.Null
                    ? 0
                    : backgroundElement.style.paddingLeft.value.value;
                if (Mathf.Abs(current - leftOffset) > 0.001) {
                    backgroundElement.style.paddingLeft = new Length(leftOffset, LengthUnit.Percent);
                }
            } else {
                backgroundElement.style.paddingLeft = StyleKeyword.Null;
            }

            if (ApplySafeRightOffset && SafeAreaHelper.IsCutoutOnTheRight) {
                var rightOffset = SafeAreaHelper.GetRelativeRightOffset() * 100;
                var current = backgroundElement.style.paddingRight == StyleKeyword.Null
                    ? 0
                    : backgroundElement.style.paddingRight.value.value;
                if (Mathf.Abs(current - rightOffset) > 0.001) {
                    backgroundElement.style.paddingRight = new Length(rightOffset, LengthUnit.Percent);
                }
            } else {
                backgroundElement.style.paddingRight = StyleKeyword.Null;
            }
        }

        void IHandle<ContainerUpdatedMessage>.Handle(ContainerUpdatedMessage message) {
            if (this is not IAddressableScreen screen)
                return;
            if (!ContentContainerAddress.CommonExcludedParametersComparer.Equals(message.Address, screen.Address))
                return;
            if (Log.IsDebugEnabled && AppConfig.DebugLog.DebugContentProviders)
                Log.Debug("Updating {What} of address {Addr}", GetType().Name, screen.Address);

            screen.RequestContainerUpdate();
        }
    }
}
