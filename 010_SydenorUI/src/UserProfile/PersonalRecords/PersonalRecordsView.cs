/*
 * Shows the user's personal records as a table. A title row carries "all time" and "last month"
 * medal headers, and below it each record type gets a row with its name, its all-time value and an
 * optional 30-day value, separated by 2-pixel delimiters. A PersonalRecordsViewController added in
 * Awake loads the records and calls Repopulate, which turns each non-empty group into a row of
 * labels plus one delimiter. Height is derived from the row count and reported to the parent
 * through NeedsLayoutChildrenInParent. With no rows the view collapses to zero height and hides
 * its headers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using Sydenor.Backend.PersonalRecords.Model;
using Sydenor.Backend.Translation;
using Sydenor.UI.Common;
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Common.Factories;
using Sydenor.UI.Common.Styles;
using PeldaRia.UI;
using PeldaRia.Utils.Units;
using TMPro;
using UnityEngine;

namespace Sydenor.UI.UserProfile.PersonalRecords
{
    public class PersonalRecordsView : UIView
    {
        /// <summary>
        /// Invoked after every height calculation so the container can relayout around this view.
        /// </summary>
        public Action NeedsLayoutChildrenInParent;
        
        // Constants
        private const string AllTimeHeaderIconPath = "Images/Design3/icon-medal-gold";
        private const string LastMonthHeaderIconPath = "Images/Design3/icon-medal-silver";
        private const float HeaderTextIndent = 54f;
        private const float HeaderBottomIndent = 48f;
        private const float LineHeight = 104f;
        private const float LeftInset = 24f;
        
        // Fields
        private PersonalRecordsViewController controller;
        /// <summary>
        /// Index 0 is the delimiter under the headers, created in Initialize, and each row adds one
        /// more. Delimiter i+1 therefore sits under row i, and the count stays at rows plus one.
        /// </summary>
        private readonly List<UIView> delimiters = new();
        /// <summary>
        /// LastMonth is null for a type with no 30-day record; TypeName and AllTime are always set.
        /// </summary>
        private readonly List<(UILabel TypeName, UILabel AllTime, UILabel LastMonth)> lines = new();
        private UILabel titleLabel;
        private UIView allTimeHeader;
        private UIView lastMonthHeader;
        
        // View overrides
        
        protected override void Awake()
        {
            base.Awake();
            // The controller is a component on the same object and finds this view through
            // GetComponent in its own Awake.
            controller = AddComponent<PersonalRecordsViewController>();
        }
        
        protected override void Initialize()
        {
            base.Initialize();
            titleLabel = LabelFactory.Design3.Create(
                transform,
                "titleLabel",
                LabelStyles.Uppercase24,
                Colors.Design3.Text.Default,
                I18n.Other.Get("userProfilePersonalRecordsTitle", true));
            allTimeHeader = CreateHeader(
                I18n.Other.Get("userProfilePersonalRecordsAllTimeHeader", true).ToUpper(),
                AllTimeHeaderIconPath,
                Colors.Workouts.Jonquil,
                "allTimeHeader");
            lastMonthHeader = CreateHeader(
                I18n.Other.Get("userProfilePersonalRecordsLastMonthHeader", true).ToUpper(),
                LastMonthHeaderIconPath,
                Colors.Workouts.White,
                "lastMonthHeader");
            // Creates the first delimiter and sets a zero height while there are no rows yet.
            AddDelimiter();
            CalculateHeight();
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();
            // With no rows, the title, headers and header delimiter are hidden, so the zero-height
            // view shows nothing.
            if (lines.Count == 0)
            {
                titleLabel.Active = false;
                allTimeHeader.Active = false;
                lastMonthHeader.Active = false;
                delimiters[0].Active = false;
                return;
            }
            titleLabel.Active = true;
            allTimeHeader.Active = true;
            lastMonthHeader.Active = true;
            delimiters[0].Active = true;
            if (lines.Count > 0)
            {
                lines.Max(line => line.TypeName.Width);
            }
            // Width of the widest last-month value, counting missing values as 0.
            var maxValueWidth = lines.Count > 0
                ? lines.Max(line => line.LastMonth != null ? line.LastMonth.Width : 0)
                : 100;
            // The last-month column starts far enough from the right edge to fit the widest value
            // after its 54 indent plus 20, and never less than 180 from that edge. Example: a
            // Width of 600 and a widest value of 80 give max(154, 180) = 180, so Left = 420; a
            // widest value of 150 gives 224 and Left = 376.
            lastMonthHeader.Left = Width - Mathf.Max(maxValueWidth + HeaderTextIndent + 20,180);
            // The all-time header is centred between the title's right edge and the last-month
            // column.
            allTimeHeader.CenterX = (titleLabel.Right + lastMonthHeader.Left) * 0.5f;
            lastMonthHeader.CenterY = allTimeHeader.CenterY = titleLabel.CenterY;
            delimiters.ForEach(delimiter =>
            {
                delimiter.Width = Width;
                delimiter.Left = 0;
            });
            delimiters[0].Top = titleLabel.Bottom + HeaderBottomIndent;
            
            if (lines.Count == 0)
            {
                return;
            }
            
            for (var i = 0; i < lines.Count; i++)
            {
                var (typeName, allTime, lastMonth) = lines[i];
                // Rows are 104 apart and start 32 below the header delimiter; for example, row 2
                // starts at the delimiter top plus 240.
                var height = delimiters[0].Top + 32 + LineHeight * i;
                typeName.Top = height;
                typeName.Left = LeftInset;
                allTime.Top = height;
                // Values start at their header's left edge plus 54, which is where the header text
                // begins after its icon.
                allTime.Left = allTimeHeader.Left + HeaderTextIndent;
                if (lastMonth != null)
                {
                    lastMonth.Top = height;
                    lastMonth.Left = lastMonthHeader.Left + HeaderTextIndent;
                }
                // Relies on there being one more delimiter than rows.
                delimiters[i+1].Top = typeName.Bottom + 32;
            }
        }
        
        // Methods
        
        public void Repopulate()
        {
            if (controller.Data == null)
            {
                return;
            }
            // Groups are visited in the dictionary's enumeration order; a null or empty group
            // produces no row and no delimiter.
            foreach (var (_, value) in controller.Data)
            {
                var items = value;
                if (items == null || items.Count <= 0)
                {
                    continue;
                }
                lines.Add(
                    CreateLine(
                        items,
                        controller.UnitSystem));
            }
            // Only the height is updated here; the rows get their positions in LayoutChildren.
            CalculateHeight();
        }
        
        // Private methods
        
        private (UILabel TypeName, UILabel allTimeValue, UILabel lastMonthValue) CreateLine([NotNull] IReadOnlyList<PersonalRecordItem> items, UnitSystem unitSystem)
        {
            // items[0] supplies the row title, so the list must be non-null and non-empty.
            if (items == null) throw new ArgumentNullException(nameof(items));
            if (items.Count == 0) throw new ArgumentOutOfRangeException(nameof(items));
            var typeName =
                LabelFactory.Design3.Create(
                    transform,
                    null,
                    LabelStyles.Text24Bold,
                    Colors.Design3.Text.Muted,
                    items[0].RootName);
            typeName.name = "typeName_" + items[0].Type;
            // First throws InvalidOperationException when the group has no all-time record; the
            // 30-day value uses FirstOrDefault and may be null.
            var allTimeValue = CreateValueLabel(items.First(item => item != null && item.Period == PersonalRecordPeriod.AllTime), unitSystem);
            var lastMonthValue = CreateValueLabel(items.FirstOrDefault(item => item != null && item.Period == PersonalRecordPeriod.Days30), unitSystem);
            
            AddDelimiter();
            
            return (typeName, allTimeValue, lastMonthValue);
        }

        private void CalculateHeight()
        {
            // Title height plus 48 plus 104 per row. With 3 rows there are 4 delimiters, which
            // gives titleHeight + 48 + 312.
            Height = lines.Count > 0 ? titleLabel.Height + HeaderBottomIndent + (delimiters.Count - 1) * LineHeight : 0;
            NeedsLayoutChildrenInParent?.Invoke();
        }
        
        private void AddDelimiter()
        {
            var delimiter = Create<UIView>(transform, "delimiter");
            delimiter.BackgroundColor = Colors.Design3.Border.Secondary;
            delimiter.Height = 2.0f;
            delimiters.Add(delimiter);
        }

        private UIView CreateHeader(string text, string icon, Color color, string goName)
        {
            var headerContainer = Create<UIView>(transform, goName);
            var headerLabel = LabelFactory.Design3.Create(
                headerContainer.transform,
                text,
                LabelStyles.Text20Bold,
                color,
                text);
            headerLabel.EnableWordWrapping = true;
            headerLabel.OverflowMode = TextOverflowModes.Overflow;
            // The text is indented 54 to leave room for the 73-pixel icon, which is shifted 21.4
            // to the left so it overhangs the container.
            headerLabel.Position = new Vector2(HeaderTextIndent, -1);
            headerLabel.TrimSize();
            var headerIcon = Create<UIImage>(headerContainer.transform, null);
            headerIcon.Sprite = Resources.Load<Sprite>(icon);
            headerIcon.Size = Vector2.one * 73f;
            headerIcon.Position = new Vector2(-21.4f, 0);
            // The container's width ends at the text's right edge, and its height is fixed at 50.
            headerContainer.Size = new Vector2(headerLabel.Right, 50);
            return headerContainer;
        }
        
        private UILabel CreateValueLabel(PersonalRecordItem item, UnitSystem unitSystem)
        {
            // A missing 30-day record yields no label; LayoutChildren checks for null before
            // placing it.
            if (item == null)
            {
                return null;
            }
            var label = LabelFactory.Design3.Create(
                transform,
                "typeName_" + item.RootName,
                LabelStyles.Text24ExtraBold,
                Colors.Design3.Text.Default,
                PersonalRecordsHelper.FormatQuantity(item.Value, item.Type, unitSystem));
            return label;
        }
    }
}
