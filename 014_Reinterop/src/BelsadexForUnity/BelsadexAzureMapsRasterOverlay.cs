using UnityEngine;
using UnityEngine.Networking;

namespace BelsadexForUnity
{
    /// <summary>
    /// The tilesets available for Azure Maps API.
    /// </summary>
    public enum AzureMapsTilesetId
    {
        /// <summary>
        /// The base road tileset that shows roads and city names. Not available in "satellite" view.
        /// </summary>
        BaseRoad,
        /// <summary>
        /// The hybrid road tileset that includes just the roads. Not available in "satellite" view.
        /// </summary>
        HybridRoad
    };

    /// <summary>
    /// A Belsadex raster overlay onto 3D Tiles tilesets using Microsoft Azure Maps.
    /// </summary>
    [ExecuteInEditMode]
    [AddComponentMenu("Belsadex/Belsadex Azure Maps Raster Overlay (Experimental)")]
    public partial class BelsadexAzureMapsRasterOverlay : BelsadexRasterOverlay
    {
        /// <summary>
        /// Serialized so the key is saved with the scene and survives edit-mode reloads. It
        /// defaults to empty rather than null, so readers always get a string.
        /// </summary>
        [SerializeField]
        private string _key = "";

        /// <summary>
        /// The Azure Maps subscription key to use.
        /// </summary>
        public string key
        {
            get => this._key;
            set => this._key = value;
        }

        /// <summary>
        /// Kept as a plain string with no checks. Any value set here is stored exactly as given,
        /// empty included.
        /// </summary>
        [SerializeField]
        private string _apiVersion = "";

        /// <summary>
        /// The version of the Azure Maps API to use.
        /// </summary>
        public string apiVersion
        {
            get => this._apiVersion;
            set => this._apiVersion = value;
        }

        /// <summary>
        /// Defaults to the base road tileset. Only the two enum members can be chosen in the
        /// Inspector, but a cast integer assigned in code is stored as it is.
        /// </summary>
        [SerializeField]
        private AzureMapsTilesetId _tilesetId = AzureMapsTilesetId.BaseRoad;

        /// <summary>
        /// The Azure Maps tileset to use.
        /// </summary>
        public AzureMapsTilesetId tilesetId
        {
            get => this._tilesetId;
            set => this._tilesetId = value;
        }

        /// <summary>
        /// Empty by default. The setter stores any string, including null, without validation.
        /// </summary>
        [SerializeField]
        private string _language = "";

        /// <summary>
        /// The language in which labels are shown.
        /// </summary>
        public string language
        {
            get => this._language;
            set => this._language = value;
        }

        [SerializeField]
        private string _view = "";

        /// <summary>
        /// The geopolitical view of the map.
        /// </summary>
        public string view
        {
            // Changing this property only updates the stored field and does not refresh an overlay
            // already added to a tileset.
            get => this._view;
            set => this._view = value;
        }

        /// <inheritdoc/>
        protected internal override partial void AddToTileset();

        /// <inheritdoc/>
        protected internal override partial void RemoveFromTileset();
    }
}
