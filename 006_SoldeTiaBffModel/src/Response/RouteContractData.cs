namespace SoldeTia.Bff.Model.Response
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// List-level view of a route; RouteDetailContractData adds what only the detail screen needs.
    /// </summary>
    [Serializable]
    public class RouteContractData
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public double DistanceMeters { get; set; }

        public double AscendedMeters { get; set; }

        public int CoinsForCompletion { get; set; }

        public int OnlineRidersCount { get; set; }

        public RouteGeometryPointContractData[] SimplifiedGeometryPoints { get; set; }

        public string Thumbnail { get; set; }

        public double Rating { get; set; }

        public double EstimatedTimeSeconds { get; set; }

        public List<string> Flags { get; set; }

        public string CountryCodeIso { get; set; }

        public List<PartnerContractData> Partners { get; set; }

        /// <summary>
        /// Distance along the route, in meters, where the user last stopped.
        /// </summary>
        public double LastPosition { get; set; }

        public bool IsOfficialContent { get; set; }

        public bool IsEnhanced { get; set; }

        public bool IsVideoRoute { get; set; }

        public RouteAccessibility Accessibility { get; set; }
    }

    /// <summary>
    /// Point of a route's geometry; distance is measured along the route from its start.
    /// </summary>
    [Serializable]
    public class RouteGeometryPointContractData
    {
        public double Latitude { get; set; }

        public double Longitude { get; set; }

        public double Distance { get; set; }

        public double Altitude { get; set; }
    }

    /// <summary>
    /// A partner whose logo is shown on the content it provides.
    /// </summary>
    [Serializable]
    public class PartnerContractData
    {
        public string Slug { get; set; }

        public string LogoImageUrl { get; set; }
    }

    [Serializable]
    public class RouteCollectionContractData
    {
        public string Name { get; set; }

        public string Slug { get; set; }

        /// <summary>
        /// Sent as text; readers map it onto their own collection types.
        /// </summary>
        public string CollectionType { get; set; }

        public bool IsEditable { get; set; }

        public string Thumbnail { get; set; }

        public int ItemsCount { get; set; }

        public string Description { get; set; }
    }

    /// <summary>
    /// A route collection together with its routes.
    /// </summary>
    [Serializable]
    public class RouteCollectionDetailContractData : RouteCollectionContractData
    {
        public List<RouteContractData> Routes { get; set; }
    }

    /// <summary>
    /// Named by the routes client; the app reads none of its fields.
    /// </summary>
    [Serializable]
    public class PacePartnerContractData
    {
    }
}
