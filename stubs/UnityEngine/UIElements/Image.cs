// Stand-in for UnityEngine.UIElements.Image (the engine's UI Toolkit): an element showing a texture, sprite or vector image
// (kept, not drawn).
namespace UnityEngine.UIElements
{
    public class Image : VisualElement
    {
        public static readonly string ussClassName = "unity-image";

        private Texture m_Image;
        private Sprite m_Sprite;
        private VectorImage m_VectorImage;

        public Image()
        {
            AddToClassList(ussClassName);
        }

        // Setting one of image, sprite or vectorImage clears the other two.
        public Texture image
        {
            get => m_Image;
            set
            {
                // When this replaces a sprite or vector image, the engine logs a warning. This
                // stub clears the other two silently.
                m_Image = value;
                if (value != null)
                {
                    m_Sprite = null;
                    m_VectorImage = null;
                }
                MarkDirtyRepaint();
            }
        }

        public Sprite sprite
        {
            get => m_Sprite;
            set
            {
                m_Sprite = value;
                if (value != null)
                {
                    m_Image = null;
                    m_VectorImage = null;
                }
                MarkDirtyRepaint();
            }
        }

        public VectorImage vectorImage
        {
            get => m_VectorImage;
            set
            {
                m_VectorImage = value;
                if (value != null)
                {
                    m_Image = null;
                    m_Sprite = null;
                }
                MarkDirtyRepaint();
            }
        }

        public ScaleMode scaleMode { get; set; } = ScaleMode.ScaleToFit;

        public Color tintColor { get; set; } = Color.white;

        public Rect uv { get; set; } = new Rect(0f, 0f, 1f, 1f);

        public new class UxmlSerializedData : VisualElement.UxmlSerializedData
        {
            public override object CreateInstance() => new Image();
        }
    }
}
