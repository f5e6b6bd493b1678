// Stand-in for UnityEngine.AnimatorControllerParameterType (the engine): the kinds of parameter.
namespace UnityEngine
{
    public enum AnimatorControllerParameterType
    {
        Float = 1,
        Int = 3,
        Bool = 4,
        Trigger = 9
    }
}
