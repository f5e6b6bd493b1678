/*
 * Declares the world read operations that BffWorldClient implements: listing worlds, fetching a
 * world's detail by slug for a given or the latest version, and listing or fetching that version's
 * routes, each cancellable by token.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using SoldeTia.Bff.Model.Response.World;

namespace SoldeTia.Bff.Client
{
    public interface IBffWorldClient
    {
        Task<WorldListItemContractData[]> GetWorldsAsync(CancellationToken ct);

        Task<WorldDetailContractData> GetWorldVersionDetailAsync(string slug, int version, CancellationToken ct);

        Task<WorldDetailContractData> GetLatestWorldVersionDetailAsync(string slug, CancellationToken ct);

        Task<WorldRouteListItemContractData[]> GetWorldRoutesAsync(string slug, int version, CancellationToken ct);

        Task<WorldRouteDetailContractData> GetWorldRouteDetailAsync(string slug, int version, Guid guid, CancellationToken ct);
    }
}
