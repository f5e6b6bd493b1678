/*
 * Builds a display model for a reward tile by copying id, title, description, image and locked
 * state from its contract, with no remote app action and with analytics chosen by whether a
 * content address is supplied.
 */
using System;
using SoldeTia.Bff.Model.Content.Response.Common;
using Sydenor.Backend.AnalyticsNew.Common;
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.ContentProvider.Model;

namespace Sydenor.Backend.Challenge.Models
{
    public class RewardTileViewModel : BaseTileViewModel
    {
        public string Id { get; }
        public string Title { get; }
        public string Description { get; }
        public string ImageUrl { get; }
        public bool IsLocked { get; }
        
        public override ITileAnalyticsData Analytics { get; }

        public RewardTileViewModel(RewardTileViewModelContractData data, IAddressable address = null)
            : base(data.Context, remoteAppAction: null)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data", "Contract data cannot be null.");
            }

            this.Id = data.Id;
            this.Title = data.Title;
            this.Description = data.Description;
            this.ImageUrl = data.ImageUrl;
            this.IsLocked = data.IsLocked;
            
            // Without an address, analytics use the "reward" type and the contract id; otherwise
            // the address drives them.
            this.Analytics = address == null
                ? new TileAnalyticsData("reward", data.Id)
                : new AddressableTileAnalyticsData(address);
        }
    }
}
