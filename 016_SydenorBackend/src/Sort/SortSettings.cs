/*
 * Holds the sort key and direction chosen for a list, reads them from an address with its options,
 * and writes them back as address parameters. The constructor takes the key and order from the
 * address, given the options' default order. It falls back to the options' default key when the
 * key is null, then clamps the order to what that key supports. A null key means no sort is
 * defined: UpdateAddress then strips both sort parameters, while a defined key writes both.
 */
using System;
using System.Diagnostics.Contracts;
using System.Linq;
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.ContentProvider.Model;

namespace Sydenor.Backend.Sort
{
    public readonly partial struct SortSettings : IEquatable<SortSettings>
    {
    	public SortSettings(SortSettingsOptions options, IAddressable address)
    	{
    		if (address == null)
    		{
    			throw new ArgumentException("Address must be present", nameof(address));
    		}

    		if (options == null)
    		{
    			throw new ArgumentNullException(nameof(options), "Sorting options must be present");
    		}

    		(string sortKey, SortOrder sortOrder) = address.GetSortSettings(options.DefaultSortOrder);

    		Options = options;
    		SortKey = sortKey ?? options.DefaultSortKey;
    		SortOrder = ClampOrder(SortKey, sortOrder);
    	}
    	
    	/// <summary>
    	/// Example: key "order" supports only Ascending, so a Descending order read from the
    	/// address becomes Ascending. Every other key keeps its order.
    	/// </summary>
    	[Pure]
    	private static SortOrder ClampOrder(string sortKey, SortOrder sortOrder)
    	{
    		var supportedOrders = SortSettingsOptions.GetSupportedOrders(sortKey);
    		if (!supportedOrders.Contains(sortOrder))
    		{
    			return supportedOrders[0]; // First supported order is the default
    		}
    		return sortOrder;
    	}

        public SortSettingsOptions Options { get; }

        public SortOrder SortOrder { get; }
        public string SortKey { get; }

        public SortOrder DefaultSortOrder => Options.DefaultSortOrder;
        public string DefaultSortKey => Options.DefaultSortKey;

        /// <summary>
        /// Compares keys only; the order may differ from the default.
        /// </summary>
        public bool IsDefault => SortKey == DefaultSortKey;

        public bool IsNotDefined => SortKey == null;
        
        public bool SupportsOrderSelection => SortSettingsOptions.SupportsOrderSelection(SortKey);

    	/// <summary>
    	/// Null arguments keep the current values, so With cannot set the key back to null.
    	/// </summary>
    	public SortSettings With(string sortKey = null, SortOrder? sortOrder = default)
    		=> new SortSettings(Options, sortKey ?? SortKey, sortOrder ?? SortOrder);

        public SortSettings Default => new SortSettings(Options, DefaultSortKey, DefaultSortOrder);

        public AddressParameters ToContainerAddressParams()
        {
        	var builder = AddressParameters.Builder();
        	if (!IsNotDefined)
        	{
        		builder
      				.Add("sort-settings-sort-key", SortKey)
        			.Add("sort-settings-sort-order", SortOrder.ToQueryParam());
        	}
        	return builder.Build();
        }

        public IAddressable UpdateAddress(IAddressable address)
		{
			if (address == null)
			{
				throw new ArgumentNullException(nameof(address), "Address must be present");
			}

			if (IsNotDefined)
			{
				return address
					.WithoutParameter("sort-settings-sort-key")
					.WithoutParameter("sort-settings-sort-order");
			}

			return address.WithUpdatedParameters(ToContainerAddressParams());
		}
    
    	public static bool operator ==(SortSettings left, SortSettings right) => left.Equals(right);

    	public static bool operator !=(SortSettings left, SortSettings right) => !(left == right);

    	public override bool Equals(object obj)
    	{
    		return obj is SortSettings && Equals((SortSettings)obj);
    	}

    	/// <summary>
    	/// Options is left out, so settings with different options but the same key and order are
    	/// equal and hash alike.
    	/// </summary>
    	public bool Equals(SortSettings other) =>
    		SortOrder == other.SortOrder &&
    		SortKey == other.SortKey;

        public override int GetHashCode()
        {
    		return HashCode.Combine(SortOrder, SortKey);
        }
	}
}
