/*
 * Renders an event as a tile. Set takes the event view model from the container and fills in the
 * title, a start-time status subtitle, the tags, four formatted attributes, the background image
 * and an elevation profile, then asks for a child layout. contentReady is cleared at the start of
 * Set and raised at its end, so ContentReady stays false until a fill has completed. The profile
 * view is created in Initialize, which Set relies on having run. The layout overrides place the
 * background and pin the profile strip to the bottom of the tile.
 */
using System;
using System.Linq;
using Sydenor.Backend.ContentProvider.Container;
using Sydenor.Backend.Event.Content;
using Sydenor.Backend.Event.Model;
using Sydenor.Backend.Route.Model;
using Sydenor.Backend.Translation;
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Common.Factories;
using Sydenor.UI.Common.Formatting;
using Sydenor.UI.Common.Tiles;
using Sydenor.UI.Event.Common;
using Sydenor.UI.Event.Content;
using Sydenor.UI.Route.Tiles.Widgets;
using PeldaRia.UI;
using PeldaRia.Utils;
using PeldaRia.Utils.Units;
using UnityEngine;

namespace Sydenor.UI.Event.Tiles
{
	public abstract class BaseEventTileView<T, K> : AdvancedTileView, ISettableTile<T> where T : TileContainer<K> where K : EventTileViewModel
	{
		private TileRouteProfileView profileView;
		private bool contentReady;
	
		/// <summary>
		/// The profile strip is 60 units tall on large tiles and 50 on small ones.
		/// </summary>
		private float ProfileHeight => LargeTile ? 60 : 50;
		
		/// <summary>
		/// The tile counts as ready only when the base content is ready and the last Set call has
		/// run to its end.
		/// </summary>
		public override bool ContentReady => base.ContentReady && contentReady;
		
		public new virtual T Data
		{
			get => base.Data as T;
			protected set => base.Data = value;
		}

		protected override void Initialize()
		{
			base.Initialize();
			
			profileView = UIRect.Create<TileRouteProfileView>(transform, "profileView");
		}
		
		public virtual void Set(T dataContainer, UnitSystem unitSystem)
		{
			// When the container holds no view model, Set returns before assigning Data, so the
			// tile keeps whatever it showed before.
			var eventData = dataContainer.Data;
			if (eventData == null)
				return;
			Data = dataContainer;
			contentReady = false;
			
			SetDetailPageAddress(new EventDetailScreenAddress(eventData.EventId));

			SetTitle(eventData.Title);
			
			// The start time goes through SyncStartTime first, and the subtitle status text is
			// built from that adjusted value.
			DateTime eventStartDate = EventTimeHelper.SyncStartTime(eventData.StartDateTime);
			SetSubtitle(EventTimeHelper.GetEventTimeStatusText(eventStartDate, eventData.Status, eventData.Type));
			
			// Existing tags are cleared before they are added, so calling Set again on the same
			// tile does not stack duplicate tags.
			ClearTags();
			AddTags();
			
			var eventTileFormatter = new EventTileFormatter(eventData);
			ClearAttributes();
			AddAttribute(eventTileFormatter.Distance, true, global::Sydenor.UI.Common.Formatting.IconPosition.Top);
			AddAttribute(eventTileFormatter.UpClimb, true, global::Sydenor.UI.Common.Formatting.IconPosition.Top);
			AddAttribute(eventTileFormatter.RegisteredUsers, true, global::Sydenor.UI.Common.Formatting.IconPosition.Top);
			// Official events format coins with the LessOrEqual style, and all other events use
			// Exact.
			AddAttribute(eventTileFormatter.Coins.Style(eventData.IsSydenorOfficial ? ApiBaseFormatters.Coins.FormatStyle.LessOrEqual : ApiBaseFormatters.Coins.FormatStyle.Exact), true, global::Sydenor.UI.Common.Formatting.IconPosition.Top);
			SetBackgroundImage(eventData.Thumbnail);
			
			// A null point sequence hides the profile. Otherwise the profile is drawn from 0 up to
			// AscendedMeters, truncated to an int (for example, 412.9 becomes 412).
			var points = eventData.SimplifiedGeometryPoints?.ToList();
			if (points != null)
			{
				profileView.Set(points, 0, (int)eventData.AscendedMeters);
			}
			profileView.Active = points != null;
      
			NeedsLayoutChildren = true;
			contentReady = true;
		}

		protected virtual void AddTags()
		{
			// Reads the container through Data, so this must run after Set has assigned Data.
			EventTileViewModel eventData = Data.Data;
			// Only Race and GroupRide produce tag text; for any other type the tag is added with
			// null text.
			var typeTag = EventTypeTag(eventData.Type);
			AddTag(null, typeTag, Colors.Design3.Background.Canvas);
			
			if (!eventData.IsPublic)
			{
				AddTag("Images/Vector/icon-lock", null, Colors.Design3.Background.Canvas);
			}

			// The no-drafting icon appears when drafting is off.
			if (!eventData.Drafting)
			{
				AddTag("Images/Vector/icon-no-drafting", null, Colors.Design3.Background.Canvas);
			}
			
			// Exactly one trainer tag is always added: the smart-trainer icon when only smart
			// trainers are allowed, otherwise the ride-trainer icon.
			AddTag(eventData.IsOnlySmartTrainers ? "Images/Vector/icon-smart-trainer" : "Images/Vector/icon-ride-trainer", null, Colors.Design3.Background.Canvas);
			
			if (eventData.IsSydenorOfficial)
			{
				AddTag("Images/Vector/icon-sydenor", null, Colors.Design3.NonContextual.JonquilYellow.Default, null, Colors.Design3.NonContextual.DarkInkBlue.Default);
			}

			if (eventData.IsRegistered)
			{
				AddTag("Images/Vector/icon-yes", I18n.Get("JoinedTag"), Colors.Design3.NonContextual.Eucalyptus.Default, Colors.Design3.NonContextual.DarkInkBlue.Default, Colors.Design3.NonContextual.DarkInkBlue.Default);
			}
		}

		protected override void LayoutChildren()
		{
			base.LayoutChildren();
			LayoutProfile();
		}
		
		protected override void LayoutBackground()
		{
			base.LayoutBackground();

			// Large tiles center the background horizontally, while small tiles align it to the
			// right edge.
			if (LargeTile)
			{
				backgroundImage.CenterX = Width / 2;
			}
			else
			{
				backgroundImage.Right = Width;
			}
		}

		/// <summary>
		/// Stretches the profile across the full tile width with its bottom on the tile's bottom
		/// edge.
		/// </summary>
		private void LayoutProfile()
		{
			profileView.Width = Width;
			profileView.Height = ProfileHeight;
			profileView.Left = 0;
			profileView.Bottom = Height;
		}

		private static string EventTypeTag(EventType type)
		{
			return type switch
			{
				EventType.Race => I18n.Get("EventTileTypeRaceTag").ToUpper(),
				EventType.GroupRide => I18n.Get("EventTileTypeGroupRideTag").ToUpper(),
				_ => null
			};
		}
	}
}
