/*
 * Builds a date entry row from a caption label and three dropdowns for day, month and year, each
 * starting with a localized placeholder item at index 0. Initialize creates and fills the
 * controls. Start resets every dropdown to its placeholder and then hooks validation and the click
 * and select callbacks. Each value change recolours the dropdown and re-runs ValidateInputDate,
 * which shows or hides the error label and border only when validity flips. Date rebuilds a
 * DateTime from the current selection, or returns DateTime.MinValue while the selection is
 * incomplete or impossible.
 */
using System;
using Sydenor.UI.Common.Factories;
using Sydenor.Backend.Translation;
using PeldaRia.UI;
using PeldaRia.UI.Dropdown;
using UnityEngine;

namespace Sydenor.UI.Common
{
    public class UIDatePicker : UIView
    {
        /// <summary>
        /// Shared list height cap for all three dropdowns; the year list alone holds 102 items, the
        /// placeholder plus 101 years.
        /// </summary>
        private const int MaxItemsHeight = 200;
        private const int MinDay = 1;
        private const int MaxDay = 31;
        /// <summary>
        /// Both year bounds are read from the clock once, when the type is first initialised, so
        /// the range (current year back to 100 years earlier) stays fixed for the rest of the
        /// process.
        /// </summary>
        private static readonly int MinYear = DateTime.Now.Year - 100;
        private static readonly int MaxYear = DateTime.Now.Year;
        
        /// <summary>
        /// Wrap width for the error text; 0 means none has been set, so ErrorMessageText trims to
        /// the text's natural size instead.
        /// </summary>
        private float errorLabelWidth;
        
        /// <summary>
        /// Localized month names are loaded once when the type is initialised. Their order matters,
        /// because a month's position here plus one is the dropdown index that Date and
        /// ValidateInputDate use as the month number.
        /// </summary>
        private static readonly string[] months =
        {
            I18n.General.Get("january", true),
            I18n.General.Get("february", true),
            I18n.General.Get("march", true),
            I18n.General.Get("april", true),
            I18n.General.Get("may", true),
            I18n.General.Get("june", true),
            I18n.General.Get("july", true),
            I18n.General.Get("august", true),
            I18n.General.Get("september", true),
            I18n.General.Get("october", true),
            I18n.General.Get("november", true),
            I18n.General.Get("december", true),
        };

        public UILabel Label { get; private set; }

        public UILabel ErrorLabel { get; private set; }

        public UIDropdown DayDropdown { get; private set; }

        public UIDropdown MonthDropdown { get; private set; }

        public UIDropdown YearDropdown { get; private set; }

        public Color NotSelectedBackgroundColor { get; set; } = Color.gray;
        
        public Color SelectedBackgroundColor { get; set; } = Color.white;
        
        public Color NotSelectedForegroundColor { get; set; } = Color.black;
        
        public Color SelectedForegroundColor { get; set; } = Color.black;

        public Action OnClick { get; set; }

        public Action OnSelect { get; set; }
        
        public Action ErrorMessageVisibilityChanged { get; set; }

        public float ErrorLabelTextSize
        {
            get => ErrorLabel.FontSize;
            set => ErrorLabel.FontSize = value;
        }

        public float ErrorLabelLineSpacing
        {
            get => ErrorLabel.TextComponent.lineSpacing;
            set => ErrorLabel.TextComponent.lineSpacing = value;
        }

        public string LabelText
        {
            get => Label.Text;
            set
            {
                Label.Text = value;
                Label.TrimSize();
            }
        }

        public string ErrorMessageText
        {
            get => ErrorLabel.Text;
            set
            {
                ErrorLabel.Text = value;
                
                // A width set through SetErrorLabelTrimWidthLayout keeps long messages wrapped to
                // that width each time the text changes.
                if(errorLabelWidth.Equals(0.0f))
                    ErrorLabel.TrimSize();
                else
                    ErrorLabel.TrimSize(errorLabelWidth);
            }
        }

        public DateTime Date
        {
            get
            {
                // Validating first keeps the DateTime constructor below from throwing. The caller
                // therefore sees DateTime.MinValue for a partial or impossible selection, such as
                // 31 April.
                if (!ValidateInputDate()) 
                    return DateTime.MinValue;
                
                // The placeholder at index 0 shifts every item by one, so the selected index
                // equals the day (index 5 is day 5) and the month number (index 2 is February).
                var day = DayDropdown.SelectedIndex;
                var month = MonthDropdown.SelectedIndex;
                // The year list runs downward from the current year, so its index is not the year;
                // the year is parsed back from the shown label text.
                var year = int.Parse(YearDropdown.Label.Text);

                return new DateTime(year, month, day);
            }
        }

        protected override void Initialize()
        {
            base.Initialize();

            BackgroundColor = Color.white;

            Label = Create<UILabel>(transform, "Label");
            Label.TrimSize();
            Label.Alignment = TextAnchor.MiddleLeft;
            Label.HorizontalOverflow = HorizontalWrapMode.Wrap;
            Label.VerticalOverflow = VerticalWrapMode.Truncate;
            Label.Color = Color.black;

            ErrorLabel = Create<UILabel>(transform, "ErrorLabel");
            ErrorLabel.TrimSize();
            ErrorLabel.Alignment = TextAnchor.MiddleCenter;
            ErrorLabel.HorizontalOverflow = HorizontalWrapMode.Wrap;
            ErrorLabel.VerticalOverflow = VerticalWrapMode.Truncate;
            ErrorLabel.Active = false;
            
            DayDropdown = DropdownFactory.Create(transform, "DayDropdown", ButtonSize.Plain);
            DayDropdown.MaxHeight = MaxItemsHeight;
            DayDropdown.Width = 45.0f;
            DayDropdown.OnItemAdded.AddListener(i => { i.Label.FontSize = 14.0f; });
            // Recolouring on every change keeps the placeholder state visibly different from a
            // real choice.
            DayDropdown.OnValueChanged.AddListener(_ => {UpdateDropdownColors(DayDropdown);});
            
            MonthDropdown = DropdownFactory.Create(transform, "MonthDropdown", ButtonSize.Plain);
            MonthDropdown.MaxHeight = MaxItemsHeight;
            MonthDropdown.Width = 45.0f;
            MonthDropdown.OnItemAdded.AddListener(i => { i.Label.FontSize = 14.0f; });
            MonthDropdown.OnValueChanged.AddListener(_ => {UpdateDropdownColors(MonthDropdown);});
            
            YearDropdown = DropdownFactory.Create(transform, "YearDropdown", ButtonSize.Plain);
            YearDropdown.MaxHeight = MaxItemsHeight;
            YearDropdown.Width = 80.0f;
            YearDropdown.OnItemAdded.AddListener(i => { i.Label.FontSize = 14.0f; });
            YearDropdown.OnValueChanged.AddListener(_ => {UpdateDropdownColors(YearDropdown);});

            // The row is 200 by 40, while the dropdowns alone take 45 + 45 + 80 plus two 10-unit
            // gaps.
            Size = new Vector2(200.0f, 40.0f);

            // Each list gets its placeholder first so that index 0 always means "not chosen";
            // UpdateDropdownColors and ValidateInputDate rely on this.
            DayDropdown.AddItem(I18n.General.Get("dayShortcut", true));
            for (var i = MinDay; i <= MaxDay; i++) 
                DayDropdown.AddItem(i.ToString());
            
            MonthDropdown.AddItem(I18n.General.Get("monthShortcut", true));
            foreach (var m in months)
                MonthDropdown.AddItem(m.Substring(0, 3));

            YearDropdown.AddItem(I18n.General.Get("yearShortcut", true));
            // Years are added newest first, so index 1 is the current year and the last index is
            // 100 years earlier.
            for (var y = MaxYear; y >= MinYear; y--)
                YearDropdown.AddItem(y.ToString());
        }

        protected override void Start()
        {
            // The placeholders are selected before the validation listeners below exist, so this
            // reset does not run ValidateAndShowError through them.
            DayDropdown.SelectedIndex = 0;
            MonthDropdown.SelectedIndex = 0;
            YearDropdown.SelectedIndex = 0;
            
            DayDropdown.OnValueChanged.AddListener(_ => { ValidateAndShowError();});
            DayDropdown.OnClick.AddListener(() => { OnClick?.Invoke();});
            DayDropdown.OnSelected.AddListener( _ => { OnSelect?.Invoke();});
            
            MonthDropdown.OnValueChanged.AddListener(_ => { ValidateAndShowError();});
            MonthDropdown.OnClick.AddListener(() => { OnClick?.Invoke();});
            MonthDropdown.OnSelected.AddListener( _ => { OnSelect?.Invoke();});
            
            YearDropdown.OnValueChanged.AddListener(_ => { ValidateAndShowError();});
            YearDropdown.OnClick.AddListener(() => { OnClick?.Invoke();});
            YearDropdown.OnSelected.AddListener( _ => { OnSelect?.Invoke();});
        }

        private void UpdateDropdownColors(UIDropdown dropdown)
        {
            // Index 0 is the placeholder, so a dropdown showing only its hint gets the
            // not-selected colours.
            dropdown.BackgroundColor = dropdown.SelectedIndex == 0 ? NotSelectedBackgroundColor : SelectedBackgroundColor;
            dropdown.Label.Color = dropdown.SelectedIndex == 0 ? NotSelectedForegroundColor : SelectedForegroundColor;
        }

        public void ValidateAndShowError()
        {
            var state = ValidateInputDate();
            // state is true for a valid date. When the label's Hidden flag already equals it,
            // nothing has changed, so the border and the visibility callback are left alone.
            if (ErrorLabel.Hidden == state) 
                return;
            
            ErrorLabel.Hidden = state;
            // An invalid date gets a 2-unit border, and ErrorMessageVisibilityChanged fires only
            // on real transitions.
            BorderWidth = state ? 0 : 2;
            ErrorMessageVisibilityChanged?.Invoke();
        }

        private bool ValidateInputDate()
        {
            // Any dropdown still on its placeholder (index 0) makes the date incomplete and fails
            // the check before the year text is parsed.
            var day = DayDropdown.SelectedIndex;
            if (day == 0)
                return false;
            
            var month = MonthDropdown.SelectedIndex;
            if (month == 0)
                return false;

            if (YearDropdown.SelectedIndex == 0)
                return false;
            
            // The year comes from the label text, not the index. Text that is not a number, such
            // as the placeholder, fails the check.
            if (!int.TryParse(YearDropdown.Label.Text, out var year))
                return false;
            
            try
            {
                // Building a DateTime is the month-length check. For example, day 30 with month 2
                // throws ArgumentOutOfRangeException, which returns false, while day 29 with month
                // 2 passes only for leap years.
                _ = new DateTime(year, month, day);
            }
            catch (ArgumentOutOfRangeException)
            {
                return false;
            }
            
            return true;
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();

            Label.TrimSize();
            Label.Layout(0.0f, 0.5f, 0.0f, 0.5f, 10.0f, 0.0f, 0.0f, 0.0f);
            
            // The year dropdown must be placed first, because month and then day are positioned
            // from its left edge with 10-unit gaps and share its vertical centre.
            YearDropdown.Layout(1.0f, 0.5f, 1.0f, 0.5f, 0.0f, 0.0f, 10.0f, 0.0f);
            
            MonthDropdown.Right = YearDropdown.Left - 10.0f;
            MonthDropdown.CenterY = YearDropdown.CenterY;
            
            DayDropdown.Right = MonthDropdown.Left - 10.0f;
            DayDropdown.CenterY = MonthDropdown.CenterY;
            
            // These are the same Layout arguments that UIErrorHighlightedInputField uses for its
            // Bellow location.
            ErrorLabel.Layout(0.5f, 1.0f, 0.5f, 0.0f, 0.0f, 0.0f, 0.0f, 0.0f);
        }

        public void SetErrorLabelTrimWidthLayout(float width)
        {
            // The width is stored so that later ErrorMessageText changes keep trimming to it.
            // Vertical overflow is allowed so that wrapped lines are not cut off.
            errorLabelWidth = width;
            
            ErrorLabel.HorizontalOverflow = HorizontalWrapMode.Wrap;
            ErrorLabel.VerticalOverflow = VerticalWrapMode.Overflow;
            
            ErrorLabel.TrimSize(width);
        }
    }
}
