using SoldeTia.Bff.Model.Basic;
using SoldeTia.Bff.Model.Content.Response;
using Sydenor.Backend.AnalyticsNew.Common;
using Sydenor.Backend.Sys;

namespace Sydenor.Backend.ContentProvider.Model
{
    /// <summary>
    ///     Base of all tile view models.
    /// </summary>
    public abstract class BaseTileViewModel : IContentData
    {
        public abstract ITileAnalyticsData Analytics { get; }

        /// <summary>
        /// Has attached context information needed for client to triggering transition.  
        /// </summary>
        public TileContextData ContextData { get; }

        /// <summary>
        /// OnTileClick is RemoteAppAction defining how the action should be executed on the client side.
        /// </summary>
        public RemoteAppAction OnTileClickAction
        {
            get;
        }

        /// <summary>
        /// Null contract data yields empty context data; a null action leaves OnTileClickAction
        /// null.
        /// </summary>
        protected BaseTileViewModel(TileContextContractData contextContractData = null, RemoteAppActionContractData remoteAppAction = null)
        {
            ContextData = TileContextData.FromContract(contextContractData);
            OnTileClickAction = remoteAppAction != null ? new RemoteAppAction(remoteAppAction) : null;
        }
    }
}
