// Stand-in for UnityEngine.SkinWeights (the engine): how many bones move a skinned vertex.
namespace UnityEngine
{
    public enum SkinWeights
    {
        None = 0,
        OneBone = 1,
        TwoBones = 2,
        FourBones = 4,
        Unlimited = 255
    }
}
