/*
 * An overlay panel for picking one tag from a single tag category and passing the choice to a
 * callback. LoadViews wires the header, list and buttons; Init must come after it, because Init
 * writes to the title and list it found. Init builds one button per tag, with the tag slug stored
 * in userData. SelectButton keeps selectedSlug and the buttons' "selected" class in step. Apply
 * hands selectedSlug to the callback, Reset hands it null, and both then close the screen.
 */
using System;
using SoldeTia.Bff.Model.Response;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Common.Navigation;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Search.RouteSearch
{
    public class TrainingPlansFilterScreen : UitkScreen, IScaling<DashboardScaling>
    {
        private Button           closeButton;
        private Button           applyButton;
        private Button           resetButton;
        private Label            title;
        private VisualElement    list;
        private Action<string>   onApply;
        /// <summary>
        /// The slug of the current choice. It can be null, or a slug that no button carries, and in
        /// either case no button is marked.
        /// </summary>
        private string           selectedSlug;

        public override string AnalyticName => "training-plans-filters";

        protected override bool ApplySafeRightOffset => true;

        public override void OnEscape() { Close(); }

        protected override void Awake()
        {
            base.Awake();
            IsOverlayScreen = true;
        }

        protected override void LoadViews()
        {
            base.LoadViews();

            var header = root.AssertQ("Header");
            closeButton = header.AssertQ<Button>("CloseButton");
            title       = header.AssertQ<Label>("Label");
            list        = root.AssertQ("ItemList");
            applyButton = root.AssertQ<Button>("ApplyButton");
            resetButton = root.AssertQ<Button>("ResetButton");

            var leftPanel = root.AssertQ("LeftPanel");
            closeButton.Clicked(Close);
            leftPanel.Clicked(Close);
            applyButton.Clicked(() => { onApply?.Invoke(selectedSlug); Close(); });
            // Passing null, rather than a slug, is how the caller learns that the filter was
            // cleared.
            resetButton.Clicked(() => { onApply?.Invoke(null);         Close(); });

            // Removes any items authored in the layout, so the list holds only the buttons that
            // Init creates.
            list.Clear();
        }

        /// <summary>
        /// Calling Init again replaces both the buttons and the callback, so only the newest apply
        /// action is ever invoked.
        /// </summary>
        public void Init(TagsContractData tagCategory, string selectedFilterSlug, Action<string> apply)
        {
            onApply   = apply;
            title.text = tagCategory.Name.ToUpper();

            list.Clear();
            foreach (var tag in tagCategory.Tags)
            {
                var btn = new Button();
                btn.AddToClassList("menu-item");
                btn.style.flexShrink = 0;
                btn.text     = tag.Name;
                btn.userData = tag.Slug;
                // Each iteration's tag is captured separately, so every button selects its own
                // slug.
                btn.Clicked(() => SelectButton(tag.Slug));
                list.Add(btn);
            }

            // Marks the starting selection. A null or unknown slug leaves all buttons unmarked,
            // but selectedSlug still takes that value.
            SelectButton(selectedFilterSlug);
            ReScan();
        }

        private void SelectButton(string slug)
        {
            selectedSlug = slug;
            // Matches buttons on their userData string. With slug "run", only the button whose
            // userData is "run" keeps "selected", and every other button loses the class.
            list.Query<Button>().ForEach(b => b.EnableInClassList("selected", b.userData as string == slug));
        }

        protected override void SetUpNavigation(Common.Navigation.INavigationSetup navigation)
        {
            navigation.Default = applyButton;

            closeButton.Navigation(navigation)
                       .Down(list);

            // A tag button moves up or down within the list first, then falls back to the close
            // button or the apply button at the list's edges.
            list.Query<Button>().ForEach(b => b.Navigation(navigation)
                                               .Up(list, closeButton)
                                               .Down(list, applyButton));

            applyButton.Navigation(navigation)
                       .Up(list, closeButton)
                       .Right(resetButton);

            resetButton.Navigation(navigation)
                       .Left(applyButton)
                       .Up(list, closeButton);
        }
    }
}
