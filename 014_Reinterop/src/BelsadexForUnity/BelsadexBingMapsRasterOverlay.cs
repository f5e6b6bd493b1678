using UnityEngine;
using UnityEngine.Networking;

namespace BelsadexForUnity
{
    /// <summary>
    /// Bing Maps imagery styles.
    /// </summary>
    public enum BingMapsStyle
    {
        /// <summary>
        /// An imagery style that shows an image without annotations.
        /// </summary>
        Aerial,
        /// <summary>
        /// An imagery style that shows an image with road labels.
        /// </summary>
        AerialWithLabels,
        /// <summary>
        /// An imagery style that shows an image with roads and labels.
        /// </summary>
        Road
    };

    /// <summary>
    /// A Belsadex raster overlay onto 3D Tiles tilesets using Bing Maps.
    /// </summary>
    [ExecuteInEditMode]
    [AddComponentMenu("Belsadex/Belsadex Bing Maps Raster Overlay (Experimental)")]
    public partial class BelsadexBingMapsRasterOverlay : BelsadexRasterOverlay
    {
        /// <summary>
        /// Serialized so the key persists with the scene. It starts empty rather than null, so it
        /// is never null unless a caller assigns null.
        /// </summary>
        [SerializeField]
        private string _bingMapsKey = "";

        /// <summary>
        /// The Bing Maps key to use.
        /// </summary>
        public string bingMapsKey
        {
            get => this._bingMapsKey;
            set => this._bingMapsKey = value;
        }

        /// <summary>
        /// Defaults to plain aerial imagery.
        /// </summary>
        [SerializeField]
        private BingMapsStyle _mapStyle = BingMapsStyle.Aerial;

        /// <summary>
        /// The Bing Maps imagery style to use.
        /// </summary>
        public BingMapsStyle mapStyle
        {
            // Setting the style only updates the field and does not reload imagery that is already
            // shown.
            get => this._mapStyle;
            set => this._mapStyle = value;
        }

        /// <inheritdoc/>
        protected internal override partial void AddToTileset();

        /// <inheritdoc/>
        protected internal override partial void RemoveFromTileset();
    }
}
