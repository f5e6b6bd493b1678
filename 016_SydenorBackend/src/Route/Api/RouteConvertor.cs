/*
 * Extension methods map the BFF route contract types onto backend route models: geometry points,
 * video generations, tag groups, video quality, AR properties and the overview. Null input to the
 * point and generation mappers gives empty collections, and null nested lists also become empty.
 * ToRouteTags instead returns null for null input. ToArProperties falls back to an ArVersion of
 * -1.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SoldeTia.Bff.Model.Response;
using Sydenor.Backend.Route.Detail;
using Sydenor.Backend.Route.Model;
using BffRouteVideoQuality = SoldeTia.Bff.Model.Content.Response.Route.RouteVideoQuality;

namespace Sydenor.Backend.Route.Api
{
    public static class RouteConvertor
    {
        public static RouteGeometryPointData[] ToRouteGeometryPointData(this IEnumerable<RouteGeometryPointContractData> points)
        {
            // Null input gives an empty array, so callers can index or iterate without a null
            // check.
            if (points == null) return Array.Empty<RouteGeometryPointData>();

            return points.Select(p => new RouteGeometryPointData
            {
                Latitude = p.Latitude,
                Longitude = p.Longitude,
                Distance = p.Distance,
                Altitude = p.Altitude,
            }).ToArray();
        }

        public static List<RouteVideoGeneration> ToRouteGenerations(this IEnumerable<VideoGenerationContractData> data)
        {
            if (data == null) return new List<RouteVideoGeneration>();

            // Each generation copies its number. Its null Videos or OpticalFlows lists become
            // empty lists, never null.
            return data.Select(g => new RouteVideoGeneration
            {
                Generation = g.Generation,
                Videos = g.Videos?.Select(v => new RouteVideoData
                {
                    Url = v.Url,
                    Quality = v.Quality,
                    SizeBytes = v.SizeBytes,
                    Fps = v.Fps,
                    IsPreview = v.IsPreview,
                    OpticalFlowMaxCodedMagnitude = v.OpticalFlowMaxCodedMagnitude
                }).ToList() ?? new List<RouteVideoData>(),
                OpticalFlows = g.OpticalFlows?.Select(o => new RouteVideoOpticalFlowData
                {
                    Url = o.Url,
                    Quality = o.Quality,
                    SizeBytes = o.SizeBytes,
                    Fps = o.Fps,
                }).ToList() ?? new List<RouteVideoOpticalFlowData>(),
            }).ToList();
        }

        public static RouteOverview ToRouteOverview(this RouteContractData data)
        {
            // The conversion is entirely the RouteOverview constructor's work.
            return new RouteOverview(data);
        }

        public static IReadOnlyList<RouteTagGroupData> ToRouteTags(this List<TagsContractData> data)
        {
            // A null tag list gives null, not an empty list. A group with null Tags gets an empty
            // array, and the groups are returned in a read-only wrapper.
            return data?.Select(set => new RouteTagGroupData
            {
                Name = set.Name,
                Slug = set.Slug,
                Tags = set.Tags?.Select(x => new RouteTagData
                {
                    Name = x.Name,
                    Slug = x.Slug,
                    IconUrl = x.IconUrl,
                }).ToArray() ?? Array.Empty<RouteTagData>(),
            }).ToList().AsReadOnly();
        }

        public static RouteVideoQuality ToRouteVideoQuality(this BffRouteVideoQuality quality)
        {
            // Values are matched case by case by name. Any value not listed maps to Unknown rather
            // than throwing.
            return quality switch
            {
                BffRouteVideoQuality.qHD => RouteVideoQuality.qHD,
                BffRouteVideoQuality.HD => RouteVideoQuality.HD,
                BffRouteVideoQuality.FullHD => RouteVideoQuality.FullHD,
                BffRouteVideoQuality.QHD => RouteVideoQuality.QHD,
                BffRouteVideoQuality.UHD => RouteVideoQuality.UHD,
                _ => RouteVideoQuality.Unknown,
            };
        }

        public static RouteArPropertiesData ToArProperties(this RouteArPropertiesContractData data)
        {
            return new RouteArPropertiesData
            {
                ArVersion = data?.ArVersion ?? -1,
                ArFileUrl = data?.ArFileUrl,
            };
        }
    }
}
