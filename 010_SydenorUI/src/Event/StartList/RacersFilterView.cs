/*
 * The filter bar above a racer list, with name and FTP sort buttons, ascending and descending
 * arrow buttons, and a search field with an icon button. The controls do no sorting or filtering
 * themselves. A click passes the choice to the owner through OrderTypeAction, OrderAction or
 * SearchAction, and a second listener then moves the highlight. Each button pair keeps one
 * highlighted member through a setter that clears the previous one. The bar starts highlighted on
 * name and ascending. LayoutChildren lays everything out from the current width, chaining the sort
 * group from the left edge and anchoring the search group to the right.
 */
using Sydenor.UI.Common;
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Common.Factories;
namespace Sydenor.UI.Event.StartList
{
    using System;
    using global::PeldaRia.UI;
    using UnityEngine;
    using Common;
    using Backend.Translation;

    public class RacersFilterView : UIView
    {
        
        /// <summary>
        /// Used as the height of both sort-type buttons and as both dimensions of the arrow
        /// buttons.
        /// </summary>
        private const int SortButtonsSize = 20;

        public FilterButton NameSortButton { get; private set; } 
        public FilterButton FtpSortButton { get; private set; }
        public FilterButton AscendingButton { get; private set; }
        public FilterButton DescendingButton { get; private set; }
        public UIButton SearchButton { get; private set; }
        public UIInputField SearchInput { get; private set; }

        public Action<StartListScreenController.RacersOrderType> OrderTypeAction { get; set; }
        public Action<StartListScreenController.RacersOrderDirection> OrderAction { get; set; }
        public Action<string> SearchAction { get; set; }
        
        /// <summary>
        /// These hold the highlighted button of each pair. They are null only until Initialize
        /// assigns the defaults.
        /// </summary>
        private FilterButton selectedOrderButton;
        private FilterButton selectedSortButton;

        /// <summary>
        /// Setter-only. The new value must be non-null, because it is highlighted without a check;
        /// only the previous value is null-checked.
        /// </summary>
        private FilterButton SelectedOrderButton
        {
            set
            {
                if(selectedOrderButton != null)
                    selectedOrderButton.SetSelected(false);
                selectedOrderButton = value;
                selectedOrderButton.SetSelected(true);
            }
        }
        
        private FilterButton SelectedSortButton
        {
            set
            {
                if(selectedSortButton != null)
                    selectedSortButton.SetSelected(false);
                selectedSortButton = value;
                selectedSortButton.SetSelected(true);
            }
        }
        
        protected override void Initialize()
        {
            base.Initialize();

            BackgroundColor = Colors.Black;
            
            NameSortButton = UIRect.Create<FilterButton>(transform, "NameSortButton");
            NameSortButton.SetLabel(I18n.Dashboard.Get("onlineRaceFilterName"));
            // The callback listener is added before the highlight listener, so the owner hears the
            // new order type before the button lights up. With no callback set, only the highlight
            // changes.
            NameSortButton.OnClick.AddListener(() =>
            {
                OrderTypeAction?.Invoke(StartListScreenController.RacersOrderType.Name);
            });
            NameSortButton.OnClick.AddListener(() => { SelectedSortButton = NameSortButton; });
            
            NameSortButton.Height = SortButtonsSize;
            
            FtpSortButton = UIRect.Create<FilterButton>(transform, "FtpSortButton");
            FtpSortButton.SetLabel(I18n.Training.Get("statisticsFtpTitle"));
            FtpSortButton.OnClick.AddListener(() =>
            {
                OrderTypeAction?.Invoke(StartListScreenController.RacersOrderType.Ftp);
            });
            FtpSortButton.OnClick.AddListener(() => { SelectedSortButton = FtpSortButton; });
            FtpSortButton.Height = SortButtonsSize;

            
            AscendingButton = UIRect.Create<FilterButton>(transform, "AscendingButton");
            AscendingButton.Size = new Vector2(SortButtonsSize, SortButtonsSize);
            // Each arrow's image is sized to match its 20x20 button so the icon fills it.
            AscendingButton.Image.Sprite = Resources.Load<Sprite>("Images/Design3/filter-up");
            AscendingButton.Image.Size = AscendingButton.Size;
            AscendingButton.OnClick.AddListener(() => { OrderAction?.Invoke(StartListScreenController.RacersOrderDirection.Ascending); });
            AscendingButton.OnClick.AddListener(() => { SelectedOrderButton = AscendingButton; });

            DescendingButton = UIRect.Create<FilterButton>(transform, "DescendingButton");
            DescendingButton.Size = new Vector2(SortButtonsSize, SortButtonsSize);
            DescendingButton.Image.Sprite = Resources.Load<Sprite>("Images/Design3/filter-down");
            DescendingButton.Image.Size = DescendingButton.Size;
            DescendingButton.OnClick.AddListener(() => { OrderAction?.Invoke(StartListScreenController.RacersOrderDirection.Descending); });
            DescendingButton.OnClick.AddListener(() => { SelectedOrderButton = DescendingButton; });

            SearchInput = InputFieldFactory.Create(transform, InputFieldSize.Small, TextAnchor.MiddleLeft, null);
            // Enter starts a search only when the listener receives true. Because OnValueChanged
            // also searches on every edit, the owner receives the text after each keystroke, and
            // Enter or the icon just repeats the current text.
            SearchInput.OnEnterPressed.AddListener(focused =>
            {
                if(focused)
                    OnSearch();
            });
            SearchInput.OnValueChanged.AddListener(_ =>
            {
                OnSearch();
            });

            SearchButton = UIRect.Create<UIButton>(transform, "SearchButton");
            SearchButton.AddComponent<MouseOverPointer>();
            SearchButton.Size = new Vector2(20, 20);
            SearchButton.Image.Size = SearchButton.Size;
            SearchButton.Image.Sprite = Resources.Load<Sprite>("Images/Design3/icon-search");
            SearchButton.BackgroundColor = Colors.Clear;
            SearchButton.OnClick.AddListener(OnSearch);

            // These defaults only set the highlight and invoke no callbacks, so the owner's
            // initial order has to match name and ascending by itself.
            SelectedSortButton = NameSortButton;
            SelectedOrderButton = AscendingButton;
        }
        
        protected override void LayoutChildren()
        {
            base.LayoutChildren();
            
            // Each sort button takes 17% of the bar, so a 600-wide bar gives 102 each.
            NameSortButton.Width = Width * .17f;
            FtpSortButton.Width = Width * .17f;
            
            SearchButton.CornerRadius = Vector4.one * SearchButton.Height / 2;
            
            NameSortButton.Layout(0, 0.5f, 0, 0.5f, 5, 0, 0, 0);
            // The buttons are chained by deriving each offset from the previous button's Left and
            // Width. At width 600, FTP is offset 102, ascending sits at FTP.Left + 102, and
            // descending sits at ascending.Left + 20 + 10.
            FtpSortButton.Layout(0, 0.5f, 0, 0.5f, NameSortButton.Width, 0, 0, 0);
            
            AscendingButton.Layout(0, 0.5f, 0, 0.5f, FtpSortButton.Left + FtpSortButton.Width, 0, 0, 0);
            DescendingButton.Layout(0, 0.5f, 0, 0.5f, AscendingButton.Left + AscendingButton.Width + 10, 0, 0, 0);

            // The arrows are nudged down 2 px after Layout, so the nudge is applied on top of the
            // anchored position rather than replaced by it.
            AscendingButton.Top += 2;
            DescendingButton.Top += 2;
            
            // The search field gets half the bar minus 50, which is 250 for a width of 600.
            SearchInput.Width =  Width / 2 - 50;
            SearchInput.Height = 30;
            SearchInput.Layout(1, 0.5f, 1, 0.5f, 0, 0, 10, 0);
            // The icon's right offset is 17 plus the field width (267 in that example), which puts
            // it just left of the field, since the field is itself 10 in from the right.
            SearchButton.Layout(1, 0.5f, 1, 0.5f, 0, 0,17 + SearchInput.Width , 0);
        }

        private void OnSearch()
        {
            // The whole current text is passed, including an empty string once the field is
            // cleared.
            SearchAction?.Invoke(SearchInput.Text);
        }
    }
}
