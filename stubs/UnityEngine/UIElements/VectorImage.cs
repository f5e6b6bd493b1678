// Stand-in for UnityEngine.UIElements.VectorImage (the engine's UI Toolkit): a vector image asset (nothing is drawn); Resources.Load gives a blank one.
namespace UnityEngine.UIElements
{
    public sealed class VectorImage : Object
    {
        internal VectorImage()
        {
        }

        public float width { get; set; }

        public float height { get; set; }
    }
}
