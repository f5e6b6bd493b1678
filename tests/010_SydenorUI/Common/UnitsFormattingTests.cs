/*
 * Checks how distances, climbs, personal-record quantities, goal values and icon views are
 * formatted for metric and imperial users. The first test installs a global resolver that hands
 * out a fake profile manager, whose GetUser returns a profile with the row's unit system, and a
 * blank fake for any other interface. The other tests pass the unit system straight to static
 * helpers, or build a value view inside a UIRig.
 */
using Caliburn.Micro;
using PeldaRia.Utils.Units;
using SoldeTia.Bff.Model.Response;
using Sydenor.Backend.PersonalRecords.Model;
using Sydenor.Backend.User;
using Sydenor.Backend.User.Model;
using Sydenor.UI.Common;
using Sydenor.UI.Common.Formatting;
using Sydenor.UI.Common.Styles;
using Sydenor.UI.Common.Tiles.Widgets;
using Sydenor.UI.UIToolkit.ProgressReport;
using UnityEngine;
using Xunit;

namespace Sydenor.Tests.SydenorUI.Common
{
    /// <summary>
    /// The distances, climbs and records the screens show, in the signed-in user's units (a
    /// no-break space before the unit).
    /// </summary>
    [Collection("EngineLoop")]
    public class UnitsFormattingTests
    {
        /// <summary>
        /// Worked rows: 850 m stays in metres in metric but becomes 0.53 mi in imperial (850 /
        /// 1609.34 ≈ 0.528). A 141 m climb becomes 463 ft (141 × 3.2808 ≈ 462.6). 5470 m switches
        /// to kilometres, while a 2500 m climb stays in metres.
        /// </summary>
        [Theory]
        [InlineData(UnitSystem.Metric, 850, 141, "850\u00A0m", "141\u00A0m")]
        [InlineData(UnitSystem.Metric, 5470, 2500, "5.47\u00A0km", "2500\u00A0m")]
        [InlineData(UnitSystem.Imperial, 850, 141, "0.53\u00A0mi", "463\u00A0ft")]
        [InlineData(UnitSystem.Imperial, 160934, 0, "100.00\u00A0mi", "0\u00A0ft")]
        public void RouteDistanceAndClimbFollowTheUsersUnits(UnitSystem units, double meters, int climb, string distance, string elevation)
        {
            var user = new BffUserProfile { UnitSystem = units };
            // The resolver is static state shared by everything that asks the container, so each
            // row sets it again before formatting. Types that are not interfaces resolve to null.
            IoC.GetInstance = (type, key) => type == typeof(IUserProfileManager)
                ? Fake.Of<IUserProfileManager>(("GetUser", _ => user))
                : type.IsInterface ? Fake.Of(type) : null;

            Assert.Equal(distance, new ApiBaseFormatters.Distance(meters).GetFormattedValue());
            Assert.Equal(elevation, new ApiBaseFormatters.Climb(climb).GetFormattedValue());
        }

        /// <summary>
        /// Worked rows: 42195 m shows as 42.20 km or 26.22 mi. A 1234.5 m climb shows as 4050 ft (×
        /// 3.2808 ≈ 4050.2). 287.4 W is shown as a whole watt.
        /// </summary>
        [Theory]
        [InlineData(PersonalRecordType.LongestRide, UnitSystem.Metric, 42195, "42.20\u00A0km")]
        [InlineData(PersonalRecordType.LongestRide, UnitSystem.Imperial, 42195, "26.22\u00A0mi")]
        [InlineData(PersonalRecordType.BiggestClimb, UnitSystem.Imperial, 1234.5, "4050\u00A0ft")]
        // Energy records are kept in kilojoules.
        [InlineData(PersonalRecordType.MostEnergy, UnitSystem.Imperial, 360, "360\u00A0kJ")]
        [InlineData(PersonalRecordType.MaxAveragePower, UnitSystem.Metric, 287.4, "287\u00A0W")]
        public void ARecordIsShownInItsQuantitysUnit(PersonalRecordType type, UnitSystem units, double value, string shown)
        {
            Assert.Equal(shown, PersonalRecordsHelper.FormatQuantity(value, type, units));
        }

        // The progress value is floored, so a reached goal must still show its full target.
        [Fact]
        public void AReachedDistanceGoalShowsItsTarget()
        {
            // The same 4350 m is formatted once plainly and once floored. Both must give 4.35 km,
            // so flooring must not cut the last digit shown.
            var target = ProgressReportWeeklyQuestItem.GetFormattedValueParts(GoalType.Distance, 4350f, UnitSystem.Metric);
            var current = ProgressReportWeeklyQuestItem.GetFormattedValueParts(GoalType.Distance, 4350f, UnitSystem.Metric, floor: true);

            Assert.Equal(("4.35", "km"), current);
            Assert.Equal(target, current);
        }

        // An icon above its value keeps the sprite's aspect at the height asked.
        [Fact]
        public void AValueViewsIconAboveTakesTheHeightAsked()
        {
            using var rig = new UIRig();
            // The sprite is 40 × 20. At the asked height of 10 its width comes out as 20, which
            // keeps the 2:1 aspect.
            var view = (TileAttributeView)new IconValue().CreateValueView(null, LabelStyles.Text20, Color.white, iconHeight: 10f, iconPosition: IconPosition.Top);

            Assert.Equal(new Vector2(20f, 10f), view.Image.Size);
        }

        /// <summary>
        /// A minimal formatter with fixed text and a fixed 40 × 20 sprite, enough for the view to
        /// lay out an icon above a value.
        /// </summary>
        private class IconValue : ApiBaseFormatter
        {
            public IconValue() : base(null) { }

            public override Sprite CreateSprite() => Sprite.Create(new Texture2D(40, 20), new Rect(0, 0, 40, 20), Vector2.zero);

            public override string GetFormattedValue() => "12";
        }
    }
}
