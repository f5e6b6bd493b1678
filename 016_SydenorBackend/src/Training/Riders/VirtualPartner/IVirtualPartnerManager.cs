/*
 * Contract to fetch virtual partner definitions and virtual partners for a route, and to load and
 * save the chosen partners for each route id.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Sydenor.Backend.Route.VirtualPartner;

namespace Sydenor.Backend.Training.Riders.VirtualPartner
{
    public interface IVirtualPartnerManager
    {
        Task<List<VirtualPartnerRiderDefinition>> GetVirtualPartnerRiderDefinitions(int routeId, bool includePr, CancellationToken token);
        
        /// <summary>
        /// Returns a tuple of a personal record and a list. Filters default to null or false, and
        /// paging defaults to 10 items from offset 0.
        /// </summary>
        Task<(VirtualPartnerData personalRecord, List<VirtualPartnerData> virtualPartners)> GetVirtualPartners(int routeId, string username = null, double? wkg = null, double? timeSeconds = null, bool friendsOnly = false, int limit = 10, int offset = 0, CancellationToken ct = default(CancellationToken));
        
        List<VirtualPartnerData> LoadChosenVirtualPartners(int routeId);
        void SaveChosenVirtualPartners(int routeId, List<VirtualPartnerData> vps);
    }
}
