/*
 * Shows a user-statistics table: a title, a header with weekly, monthly and all-time columns, and
 * one row per statistic with an icon, a name and three formatted values. Set builds the rows from
 * the data, and each row reports the natural widths of its labels so the view can track the widest
 * title and value columns. LayoutChildren then picks one shared title width and one shared value
 * width, applies them to every row, and stacks the header, separator and rows. DataChanged tells
 * listeners when data arrived or the preferred height changed. GetBorderNodes and SetupNavigation
 * link the rows into a vertical focus chain.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SoldeTia.Bff.Model.Response.UserStatistics;
using Sydenor.Backend.Translation;
using Sydenor.Backend.User.Statistics;
using Sydenor.UI.Common.Factories;
using Sydenor.UI.Common.Navigation;
using static Sydenor.UI.Common.Navigation.Node;
using PeldaRia.UI;
using PeldaRia.UI.Controller;
using PeldaRia.Utils;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Sydenor.UI.UserProfile.Statistics
{
    public class StatisticsView : UIView
    {
        private UILabel titleLabel;
        private UILabel weeklyStatisticColumnTitle;
        private UILabel monthlyStatisticColumnTitle;
        private UILabel allTimeStatisticColumnTitle;
        private UIImage titleSeparator;
        /// <summary>
        /// Rows are only ever added, and the four max widths below only grow, so they describe
        /// every row created so far.
        /// </summary>
        private readonly List<Row> rows = new();

        private float titleColumnMaxWidth;
        private float weeklyColumnMaxWidth;
        private float monthlyColumnMaxWidth;
        private float allTimeColumnMaxWidth;

        private StatisticsViewController controller;

        /// <summary>
        /// Raised after Set, even when there is no data, and by SetPreferredHeight when the height
        /// actually changes.
        /// </summary>
        public Action DataChanged;
        

        protected override void Awake()
        {
            base.Awake();
            controller = AddComponent<StatisticsViewController>();
        }
        
        protected override void Initialize()
        {
            base.Initialize();
            MaskChildren = true;
            
            titleLabel = LabelFactory.Design3.Create(transform, "titleLabel",  
                Common.Styles.LabelStyles.Uppercase24, Common.Consts.Colors.Design3.Text.Default, I18n.Get("UserStatisticsTitle"));
            
            weeklyStatisticColumnTitle = CreateColumnTitleLabel("weeklyStatisticColumnTitle", I18n.Get("WeeklyStatisticsColumnTitle"));
            monthlyStatisticColumnTitle = CreateColumnTitleLabel("monthlyStatisticColumnTitle", I18n.Get("MonthlyStatisticsColumnTitle"));
            allTimeStatisticColumnTitle = CreateColumnTitleLabel("allTimeStatisticColumnTitle", I18n.Get("AllTimeStatisticsColumnTitle"));
            
            titleSeparator = UIRect.Create<UIImage>(transform);
            titleSeparator.name = "titleSeparator";
            titleSeparator.Color = Common.Consts.Colors.Design3.Border.Secondary;
            titleSeparator.Height = 2;
        }

        public void Set(UserStatisticsContractData statistics)
        {
            // With no data or no weekly entries no rows are built, but listeners are still
            // notified so they can react to the empty state.
            if (statistics == null || statistics.Last7Days.IsNullOrEmpty())
            {
                DataChanged?.Invoke();
                return;
            }

            // Rows follow the Last7Days list. Last30Days and Lifetime are read at the same index,
            // so they must have at least as many entries, in the same order.
            for (int i = 0; i < statistics.Last7Days.Count; i++)
            {
                var (iconUrl, title, weekly, monthly, allTime) = GetStatisticsRow(statistics, i);
                CreateRow(iconUrl, title, weekly, monthly, allTime, i);
            }
            
            NeedsLayoutChildren = true;
            DataChanged?.Invoke();
        }

        private UILabel CreateColumnTitleLabel(string name, string text)
        {
            var label = LabelFactory.Design3.Create(transform, name, Common.Styles.LabelStyles.Text24Bold,
                Common.Consts.Colors.Design3.Text.Muted, text);

            label.Alignment = TextAnchor.MiddleLeft;
            label.OverflowMode = TextOverflowModes.Truncate;
            return label;
        }
        
        private void CreateRow(string iconUrl, string title, string weekly, string monthly, string allTime, int i)
        {
            var row = UIRect.Create<Row>(transform, $"row_{i}");
            // Row.Set returns each label's trimmed width. Keeping the maximum across rows lets
            // every row share one column width.
            var (titleColumnWidth, weeklyColumnWidth, monthlyColumnWidth, allTimeColumnWidth) = row.Set(iconUrl, title, weekly, monthly, allTime);
            titleColumnMaxWidth = Mathf.Max(titleColumnMaxWidth, titleColumnWidth);
            weeklyColumnMaxWidth = Mathf.Max(weeklyColumnMaxWidth, weeklyColumnWidth);
            monthlyColumnMaxWidth = Mathf.Max(monthlyColumnMaxWidth, monthlyColumnWidth);
            allTimeColumnMaxWidth = Mathf.Max(allTimeColumnMaxWidth, allTimeColumnWidth);
            
            rows.Add(row);
        }

        private (string iconUrl, string title, string weekly, string monthly, string allTime) GetStatisticsRow(UserStatisticsContractData statistics, int row)
        {
            var iconUrl = statistics.Last7Days[row].IconUrl;
            var title = statistics.Last7Days[row].Title;
            // Each period's value is formatted by its own type, using the current user's unit
            // system from the controller.
            var weekly = statistics.Last7Days[row].Type.Format(statistics.Last7Days[row].Value, controller.UnitSystem);
            var monthly = statistics.Last30Days[row].Type.Format(statistics.Last30Days[row].Value, controller.UnitSystem);
            var allTime = statistics.Lifetime[row].Type.Format(statistics.Lifetime[row].Value, controller.UnitSystem);
            return (iconUrl, title, weekly, monthly, allTime);
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();

            // Nothing is placed until rows exist; the title and column headers keep their initial
            // layout.
            if (rows.IsNullOrEmpty())
            {
                return;
            }
            
            titleLabel.TrimSize();
            
            // All three value columns get one width, so the widest value of any period decides it.
            var valueColumnMaxWidth = Mathf.Max(weeklyColumnMaxWidth, monthlyColumnMaxWidth, allTimeColumnMaxWidth);
            
            var (columnTitleWidth, columnValueWidth) = GetColumnWidths(titleColumnMaxWidth, valueColumnMaxWidth);

            var top = titleLabel.Bottom + 40;
            
            weeklyStatisticColumnTitle.TrimSize(columnValueWidth);
            monthlyStatisticColumnTitle.TrimSize(columnValueWidth);
            allTimeStatisticColumnTitle.TrimSize(columnValueWidth);

            // Matches the row layout: left spacing, icon, half spacing, title column, then one
            // more spacing, so each header starts exactly above its value column.
            weeklyStatisticColumnTitle.Left = columnTitleWidth + Row.IconSize + Row.Spacing / 2 + Row.Spacing * 2;
            weeklyStatisticColumnTitle.Top = top;
            monthlyStatisticColumnTitle.Left = weeklyStatisticColumnTitle.Right + Row.Spacing;
            monthlyStatisticColumnTitle.Top = top;
            allTimeStatisticColumnTitle.Left = monthlyStatisticColumnTitle.Right + Row.Spacing;
            allTimeStatisticColumnTitle.Top = top;

            // The header band is at least 48 high, even when the column titles are shorter.
            var height = Mathf.Max(weeklyStatisticColumnTitle.Height, monthlyStatisticColumnTitle.Height,
                allTimeStatisticColumnTitle.Height, 48);
            top += height;
            
            titleSeparator.Top = top;
            titleSeparator.Width = Width;
            top += titleSeparator.Height;
            
            foreach (var row in rows)
            {
                // Rows get the shared widths before their own layout runs, which keeps their
                // columns aligned with the headers and each other.
                row.SetColumnWidths(columnTitleWidth, columnValueWidth);
                row.Left = 0;
                row.Top = top;
                row.Width = Width;
                row.Height = Row.PrefferedHeight;
                row.NeedsLayoutChildren = true;
                top = row.Bottom;
            }
        }

        /// <summary>
        /// Tries three title widths in turn: the widest title, then 236, then 156. It keeps the
        /// first one whose value columns come out wider than the widest value, and uses 156
        /// regardless if none fit. Example at Width 1000, where each value column is (860 - title)
        /// / 3: widest title 300 and widest value 150 give 186.7, so (300, 186.7) is used. With
        /// widest value 200, 300 fails and 236 gives 208, so (236, 208). With widest value 250,
        /// both fail and the result is (156, 234.7).
        /// </summary>
        private (float columnTitleWidth, float columnValueWidth) GetColumnWidths(float titleColumnMaxWidth, float valueColumnMaxWidth)
        {
            var valueColumnWidth = GetValueColumnWidth(titleColumnMaxWidth);
            if (valueColumnWidth > valueColumnMaxWidth)
            {
                return (titleColumnMaxWidth, valueColumnWidth);
            }

            valueColumnWidth = GetValueColumnWidth(236);
            if (valueColumnWidth > valueColumnMaxWidth)
            {
                return (236, valueColumnWidth);
            }

            valueColumnWidth = GetValueColumnWidth(156);
            return (156, valueColumnWidth);
        }

        /// <summary>
        /// Width minus the icon, the half spacing after it, the title column and four full spacings
        /// (the left margin plus the gaps before each value column), split evenly over the three
        /// value columns.
        /// </summary>
        private float GetValueColumnWidth(float titleColumnWidth)
        {
            return (Width - Row.IconSize - Row.Spacing / 2 - titleColumnWidth -
                    (Row.Spacing * 4)) / 3;
        }

        /// <summary>
        /// Computes the height from the title, header and separator plus 88 per row, or 0 without
        /// rows. It reads label heights set by LayoutChildren, so it belongs after a layout pass.
        /// </summary>
        public void SetPreferredHeight()
        {
            var initialHeight = Height;
            Height = rows.Count > 0 ?
                titleLabel.Height + (40 + Common.Consts.BoxModel.Common.m0) + titleSeparator.Height + Mathf.Max(weeklyStatisticColumnTitle.Height, monthlyStatisticColumnTitle.Height, allTimeStatisticColumnTitle.Height, 48) + rows.Count * Row.PrefferedHeight : 0;
            if (initialHeight != Height)
            {
                DataChanged?.Invoke();
            }
        }

        /// <summary>
        /// Gives outside navigation its entry points: the first row for coming from above and the
        /// last row for coming from below. Both are null when there are no rows.
        /// </summary>
        public NavBox GetBorderNodes(UINavigation navigation)
        {
            var firstRow = rows.FirstOrDefault();
            var upNode = firstRow == null ? null : navigation.Add(firstRow.SelectableComponent);
            
            var lastRow = rows.LastOrDefault();
            var downNode = lastRow == null ? null : navigation.Add(lastRow.SelectableComponent);

            return new NavBox(upNode, null, downNode, null);
        }

        /// <summary>
        /// Chains rows vertically. The first row's Up goes to the given up node and the last row's
        /// Down to the given down node, so a single row gets both. Left leads to the same node from
        /// every row.
        /// </summary>
        public void SetupNavigation(UINavigation navigation, Node up, Node down, Node left)
        {
            for (int i = 0; i < rows.Count; i++)
            {
                var rowNode = navigation.Add(rows[i].SelectableComponent);
                var upNode = i == 0 ? up : navigation.Add(rows[i - 1].SelectableComponent);
                var downNode = i == rows.Count - 1 ? down : navigation.Add(rows[i + 1].SelectableComponent);

                rowNode.Up(upNode).Down(downNode).Left(left);
            }
        }

        /// <summary>
        /// One table line. It sizes its labels to their text in Set, then takes the shared column
        /// widths and lays its parts out left to right, with a separator along its bottom edge.
        /// </summary>
        private class Row : UIRect
        {
            public const float PrefferedHeight = 88;
            public const float Spacing = 24;
            public const float IconSize = 32;
            
            private Common.UICachedRawImageView icon;
            private UILabel titleLabel;
            private UILabel weeklyLabel;
            private UILabel MonthlyLabel;
            private UILabel allTimeLabel;
            private UIImage separator;
            /// <summary>
            /// Lets the row take focus in navigation even though it has no interactive content.
            /// </summary>
            public Selectable SelectableComponent { get; private set; }
            
            protected override void Initialize()
            {
                base.Initialize();
                icon = UIRect.Create<Common.UICachedRawImageView>(transform);
                icon.name = "icon";
                icon.Size = new Vector2(IconSize, IconSize);
                icon.Color = Common.Consts.Colors.Design3.Text.Muted;

                titleLabel = LabelFactory.Design3.Create(transform, "titleLabel",  
                    Common.Styles.LabelStyles.Text24Bold, Common.Consts.Colors.Design3.Text.Muted, string.Empty);
                titleLabel.Alignment = TextAnchor.MiddleLeft;
                
                weeklyLabel = CreateValueLabel("weeklyLabel");
                MonthlyLabel = CreateValueLabel("MonthlyLabel");
                allTimeLabel = CreateValueLabel("allTimeLabel");
                
                separator = UIRect.Create<UIImage>(transform);
                separator.name = "separator";
                separator.Color = Common.Consts.Colors.Design3.Border.Secondary;
                separator.Height = 2;
              
                SelectableComponent = AddComponent<Selectable>();
            }

            private UILabel CreateValueLabel(string name)
            {
                var label = LabelFactory.Design3.Create(transform, name,  Common.Styles.LabelStyles.Text24ExtraBold,
                    Common.Consts.Colors.Design3.Text.Default, string.Empty);
                
                label.Alignment = TextAnchor.MiddleLeft;
                
                return label;
            }

            public (float titleColumnWidth, float weeklyColumnWidth, float monthlyColumnWidth, float allTimeColumnWidth) 
                Set(string iconUrl, string title, string weekly, string monthly, string allTime)
            {
                icon.Url = iconUrl;
                titleLabel.Text = title;
                weeklyLabel.Text = weekly;
                MonthlyLabel.Text = monthly;
                allTimeLabel.Text = allTime;
                
                titleLabel.TrimSize();
                weeklyLabel.TrimSize();
                MonthlyLabel.TrimSize();
                allTimeLabel.TrimSize();

                // These natural widths feed the view's column maxima; SetColumnWidths later
                // replaces them with the shared widths.
                return (titleLabel.Width, weeklyLabel.Width, MonthlyLabel.Width, allTimeLabel.Width);
            }

            public void SetColumnWidths(float titleColumnWidth, float valueColumnWidth)
            {
                titleLabel.Width = titleColumnWidth;
                weeklyLabel.Width = valueColumnWidth;
                MonthlyLabel.Width = valueColumnWidth;
                allTimeLabel.Width = valueColumnWidth;
            }

            protected override void LayoutChildren()
            {
                base.LayoutChildren();
                
                // The icon is inset by Spacing. The title follows after half a spacing, and each
                // value column after a full spacing, the same offsets the view uses for headers
                // and value widths.
                icon.Left = Spacing;
                icon.CenterY = Height / 2;

                titleLabel.Left = icon.Right + Spacing / 2;
                titleLabel.CenterY = icon.CenterY;

                weeklyLabel.CenterY = icon.CenterY;
                weeklyLabel.Left = titleLabel.Right + Spacing;
                
                MonthlyLabel.CenterY = icon.CenterY;
                MonthlyLabel.Left = weeklyLabel.Right + Spacing;
                
                allTimeLabel.CenterY = icon.CenterY;
                allTimeLabel.Left = MonthlyLabel.Right + Spacing;

                separator.Width = Width;
                // The separator sits on the row's bottom edge, so it marks the boundary with the
                // next stacked row.
                separator.Bottom = Height;
            }
        }
    }
}
