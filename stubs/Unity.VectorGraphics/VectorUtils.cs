// Stand-in for Unity.VectorGraphics.VectorUtils (the engine's SVG importer package): builds the UI
// Toolkit vector image of an imported scene; nothing is tessellated or drawn, the image carries the
// scene's viewport size.
using UnityEngine.UIElements;

namespace Unity.VectorGraphics
{
    public static class VectorUtils
    {
        public static VectorImage BuildVectorImage(SVGParser.SceneInfo sceneInfo)
        {
            return new VectorImage
            {
                width = sceneInfo.SceneViewport.width,
                height = sceneInfo.SceneViewport.height
            };
        }
    }
}
