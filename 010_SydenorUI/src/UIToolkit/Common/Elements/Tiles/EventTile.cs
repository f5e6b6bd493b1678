/*
 * Shows a race or group ride as a tile: an upper-cased title, a thumbnail, a start-time status
 * line, a row of tags, a row of attributes, a route profile and a caption tag. Set first clears
 * the update callbacks registered on the base tile. It then fills each part from the view model
 * and wires the click to the model's tile action. AddTags and AddAttributes only add entries
 * through the base class helpers. Which tags appear depends on the event type and on its
 * visibility, drafting, trainer, official, registration and invitation flags.
 */
using System;
using Sydenor.Backend.ContentProvider.Container;
using Sydenor.Backend.ContentProvider.Model;
using Sydenor.Backend.Event.Invitation.Model;
using Sydenor.Backend.Event.Model;
using Sydenor.Backend.Translation;
using Sydenor.UI.Common.Consts;
using static Sydenor.UI.Common.Formatting.ApiBaseFormatters;
using Sydenor.UI.Event.Common;
using Sydenor.UI.UIToolkit.Common.Elements.Image;
using Sydenor.UI.UIToolkit.Common.Elements.Tiles.Parts;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using PeldaRia.Utils.Threading;
using UnityEngine;
using UnityEngine.UIElements;
using static Sydenor.UI.Common.Consts.Colors;

namespace Sydenor.UI.UIToolkit.Common.Elements.Tiles
{
    public class EventTile : Tile
    {
        private readonly Label titleLabel;
        private readonly Label subtitleLabel;
        private readonly RouteProfile routeProfile;
        private readonly RemoteImage image;

        public EventTile(TileSizeType sizeType, EventTileViewModel data = null) : this(UitkTileAssets.GetEventTile(sizeType).CloneTree(), data)
        {
        }
        
        public EventTile(VisualElement root, EventTileViewModel data = null) : base(root)
        {
            titleLabel = Root.AssertQ<Label>("TitleLabel");
            subtitleLabel = Root.AssertQ<Label>("SubtitleLabel");
            routeProfile = Root.AssertQ<RouteProfile>("RouteProfile");
            image = Root.AssertQ<RemoteImage>("Image");

            if (data != null)
            {
                Set(data);
            }
        }

        public void Set(EventTileViewModel data)
        {
            Analytics = data.Analytics;
            
            ClearRegisteredUpdateFuncs();
            
            titleLabel.text = data.Title.ToUpper();
            
            image.Url = data.Thumbnail;

            DateTime startDateTime = EventTimeHelper.SyncStartTime(data.StartDateTime);
            subtitleLabel.text = EventTimeHelper.GetEventTimeStatusText(startDateTime, data.Status, data.Type);
            
            AddTags(data);
            AddAttributes(data);
            
            // If AscendedMeters has a fraction, the int cast drops it; for example, 312.8 becomes
            // 312. The last argument is passed as 0.
            routeProfile.SetData(data.SimplifiedGeometryPoints, (int)data.AscendedMeters, 0);
            
            // When ContextData is null, null is passed on as the caption tag.
            SetCaptionTag(data.ContextData?.CaptionTag);

            // A null OnTileClickAction makes the click do nothing; the handler captures the data
            // of this Set.
            ClickAction = () =>
            {
                data.OnTileClickAction?.Process().AsyncCall();
            };
            
            Root.DeactivateChildrenPicking();
        }
        
        private void AddTags(EventTileViewModel data)
        {
            tags.SetDisplay(true);
            
            // Only Race and GroupRide get a translated text tag; every other type maps to null and
            // no text tag is added.
            var mainTag = data.Type switch
            {
                EventType.Race => I18n.Get("EventTileTypeRaceTag"),
                EventType.GroupRide => I18n.Get("EventTileTypeGroupRideTag"),
                _ => null
            };
            if (mainTag != null)
            {
                AddTag(mainTag, Design3.Background.Canvas);
            }

            // Private events get a lock icon and events without drafting get a no-drafting icon; a
            // public event with drafting gets neither.
            if (!data.IsPublic)
            {
                AddTag(iconPath: "Images/Vector/icon-lock", backgroundColor: Design3.Background.Canvas);
            }

            if (!data.Drafting)
            {
                AddTag(iconPath: "Images/Vector/icon-no-drafting", backgroundColor: Design3.Background.Canvas);
            }

            // A trainer tag is always added. It shows the smart-trainer icon when only smart
            // trainers may join, and the general trainer icon otherwise.
            string trainerIcon = data.IsOnlySmartTrainers ? "Images/Vector/icon-smart-trainer" : "Images/Vector/icon-ride-trainer";
            AddTag(iconPath: trainerIcon, backgroundColor: Design3.Background.Canvas);
            
            if (data.IsSydenorOfficial)
            {
                AddTag(backgroundColor: Design3.NonContextual.JonquilYellow.Default, iconPath: "Images/Vector/icon-sydenor", iconColor: Design3.NonContextual.DarkInkBlue.Default);                
            }

            if (data.IsRegistered)
            {
                AddTag(I18n.Get("JoinedTag"), Design3.NonContextual.Eucalyptus.Default, Design3.NonContextual.DarkInkBlue.Default, "Images/Vector/icon-yes-bold", Design3.NonContextual.DarkInkBlue.Default);
            }

            // The invitation tag depends on the runtime type, so an invitation model passed in as
            // a plain EventTileViewModel still gets it.
            if (data is EventInvitationTileViewModel)
            {
                AddTag(I18n.Get("EventInvitationTileInvitationTag"), Design3.NonContextual.ElectricIndigo.Default);
            }
        }

        /// <summary>
        /// Distance, climb and participants are always added; the coin attribute is added only for
        /// a positive coin count.
        /// </summary>
        private void AddAttributes(EventTileViewModel data)
        {
            // Distance
            AddAttribute(new Distance(data.DistanceMeters).GetFormattedValue(), "Images/Vector/icon-distance");
            
            // Climb
            AddAttribute(new Climb((int)data.AscendedMeters).GetFormattedValue(), "Images/Vector/icon-elevation");
            
            // participants count
            var usersCountValueText = data.Capacity > 0 ? $"{data.RegisteredCount}/{data.Capacity}" : data.RegisteredCount.ToString();
            // With a positive capacity the count reads as registered over capacity, so 12 and 50
            // give "12/50". A capacity of zero or below shows only the registered count, "12".
            AddAttribute(new RegisteredUsers(usersCountValueText).GetFormattedValue(), "Images/Vector/icon-user-check");
            
            // coins
            if (data.Coins > 0)
            {
                // The coin formatter has one exact style (a signed amount) for official and other
                // events alike.
                AddAttribute(new Coins(data.Coins).Style(Coins.FormatStyle.Exact).GetFormattedValue(), 
                    "Images/Vector/icon-coin", 
                    Design3.NonContextual.JonquilYellow.Default);
            }            
        }
    }
}
