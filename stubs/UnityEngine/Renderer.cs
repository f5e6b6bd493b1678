// Stand-in for UnityEngine.Renderer (the engine): a component that would draw its GameObject; it
// keeps its enabled state, materials, shadow settings and property block, and draws nothing.
// Reading material gives this renderer its own material (a new blank one when it has none), as
// the engine does.
namespace UnityEngine
{
    public class Renderer : Component
    {
        private Material sharedMaterialField;
        private bool ownsMaterial;
        private MaterialPropertyBlock propertyBlock;

        public bool enabled { get; set; } = true;

        public Rendering.ShadowCastingMode shadowCastingMode { get; set; } = Rendering.ShadowCastingMode.On;

        public bool receiveShadows { get; set; } = true;

        public Material material
        {
            get
            {
                if (!ownsMaterial)
                {
                    sharedMaterialField = sharedMaterialField != null ? new Material(sharedMaterialField) : new Material((Shader)null);
                    ownsMaterial = true;
                }
                return sharedMaterialField;
            }
            set
            {
                sharedMaterialField = value;
                ownsMaterial = true;
            }
        }

        // Copies this renderer's block (empty when none was set) into the given one.
        public void GetPropertyBlock(MaterialPropertyBlock properties)
        {
            properties.Clear();
            if (propertyBlock != null)
                properties.CopyFrom(propertyBlock);
        }

        // Keeps a copy of the block's values; a null block clears them.
        public void SetPropertyBlock(MaterialPropertyBlock properties)
        {
            if (properties == null)
            {
                propertyBlock = null;
                return;
            }
            propertyBlock = new MaterialPropertyBlock();
            propertyBlock.CopyFrom(properties);
        }
    }
}
