// Stand-in for UnityEngine.SkinnedMeshRenderer (the engine): a renderer whose mesh follows a set of
// bones; it keeps the bones and the root bone, and draws nothing.
namespace UnityEngine
{
    public class SkinnedMeshRenderer : Renderer
    {
        private Transform[] bonesField = new Transform[0];

        // A copy, as the engine gives.
        public Transform[] bones
        {
            get => (Transform[])bonesField.Clone();
            set => bonesField = value == null ? new Transform[0] : (Transform[])value.Clone();
        }

        public Transform rootBone { get; set; }
    }
}
