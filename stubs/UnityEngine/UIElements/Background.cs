// Stand-in for UnityEngine.UIElements.Background (the engine's UI Toolkit): an element's background image: a texture, sprite, render texture or vector image.
using System;

namespace UnityEngine.UIElements
{
    public struct Background : IEquatable<Background>
    {
        /// <summary>
        /// Setting one source here leaves the others set, whereas Unity's setter clears the other
        /// three.
        /// </summary>
        public Texture2D texture { get; set; }

        public Sprite sprite { get; set; }

        public VectorImage vectorImage { get; set; }

    public RenderTexture renderTexture { get; set; }

        public static Background FromTexture2D(Texture2D t) => new Background { texture = t };

        public static Background FromSprite(Sprite s) => new Background { sprite = s };

        public static Background FromVectorImage(VectorImage vi) => new Background { vectorImage = vi };

    public static Background FromRenderTexture(RenderTexture rt) => new Background { renderTexture = rt };

        public bool IsEmpty() => texture == null && sprite == null && vectorImage == null && renderTexture == null;

        public static implicit operator Background(Texture2D v) => FromTexture2D(v);

        public static implicit operator Background(Sprite v) => FromSprite(v);

        public static implicit operator Background(VectorImage v) => FromVectorImage(v);

        public static bool operator ==(Background lhs, Background rhs) => lhs.Equals(rhs);

        public static bool operator !=(Background lhs, Background rhs) => !lhs.Equals(rhs);

        public bool Equals(Background other) => texture == other.texture && sprite == other.sprite && vectorImage == other.vectorImage && renderTexture == other.renderTexture;

        public override bool Equals(object obj) => obj is Background other && Equals(other);

        public override int GetHashCode() => HashCode.Combine(texture, sprite, vectorImage, renderTexture);
    }
}
