using JetBrains.Annotations;

namespace Sydenor.Backend.ContentProvider.Model
{
    /// <summary>
    /// Should use only actual asset path from resource provider, for local placeholders defined in UI. 
    /// </summary>
    [UsedImplicitly]
    public sealed class BackgroundImageViewModel : IContentData
    {
        public string ResourcePath { get; }
        public BackgroundType Type { get; }
        public bool Blurred { get; }

        public enum BackgroundType
        {
            Static,
            Dynamic
        }

        /// <summary>
        /// Dynamic is the default type.
        /// </summary>
        public BackgroundImageViewModel(string resourcePath, BackgroundType type = BackgroundType.Dynamic, bool blurred = false)
        {
            ResourcePath = resourcePath;
            Type = type;
            Blurred = blurred;
        }
    }
}
