using UnityEngine;

namespace Sydenor.UI.UIToolkit.ProgressReport
{
    /// <summary>
    /// Resolution bounds for the progress report screen, both providing the minimum one and setting the UI as still
    /// aesthetic as possible when going higher.
    /// </summary>
    public static class ProgressReportScaling
    {
        /// <summary>
        /// The smallest reference resolution the layout is built for; smaller screens scale down
        /// from this.
        /// </summary>
        public static readonly Vector2Int MinimumReferenceResolution = new Vector2Int(1600, 720);
        /// <summary>
        /// Above this reference resolution the layout stops growing.
        /// </summary>
        public static readonly Vector2Int MaximumReferenceResolution = new Vector2Int(2560, 1440);
    }
}
