/*
 * Immutable route collection model filled either from BFF contract data or from separate values.
 * The two constructors fill different sets. The contract one sets Description but not IconUrl, and
 * the value one sets IconUrl but not Description, so the property left out stays null.
 */
using System;
using SoldeTia.Bff.Model.Response;
using PeldaRia.Utils;

namespace Sydenor.Backend.Route.RouteCollection.Model
{
    public class RouteCollection
    {
		public RouteCollection(RouteCollectionContractData container)
	   {
		   if(container == null) throw new ArgumentNullException("RouteCollection cannot be created because container is null.");
			// The collection type string is converted ignoring case, with
			// RouteCollectionType.Unknown as the fallback value, also used for a null string.
			CollectionType = EnumUtils<RouteCollectionType>.Convert(container.CollectionType, RouteCollectionType.Unknown, caseInsensitive: true, useDefaultWhenNull: true);
			Name = container.Name;
			Slug = container.Slug;
			IsEditable = container.IsEditable;
			Thumbnail = container.Thumbnail;
			ItemsCount = container.ItemsCount;
			Description = container.Description;
		}
	    
	    public RouteCollection(string name, string slug, RouteCollectionType collectionType, bool isEditable, int itemsCount, string thumbnail, string iconUrl)
	    {
		    Name = name;
		    Slug = slug;
		    CollectionType = collectionType;
		    IsEditable = isEditable;
		    ItemsCount = itemsCount;
		    Thumbnail = thumbnail;
		    IconUrl = iconUrl;
	    }
	    
	    public string Name { get; }
		public string Slug { get; }
	    public RouteCollectionType CollectionType { get; }
	    public bool IsEditable { get; }
		public int ItemsCount { get; }
		public string Thumbnail { get; }
		public string IconUrl { get; }
		public string Description { get; }
    }
}
