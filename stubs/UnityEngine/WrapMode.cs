// Stand-in for UnityEngine.WrapMode (the engine): what a curve does outside its keys.
namespace UnityEngine
{
    public enum WrapMode
    {
        Clamp = 1
    }
}
