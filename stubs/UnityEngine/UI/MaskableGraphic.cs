// Stand-in for UnityEngine.UI.MaskableGraphic (the engine's UI module): a graphic that masks clip.
namespace UnityEngine.UI
{
    public abstract class MaskableGraphic : Graphic
    {
        public bool maskable { get; set; } = true;
    }
}
