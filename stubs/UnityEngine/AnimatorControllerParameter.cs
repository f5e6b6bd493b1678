// Stand-in for UnityEngine.AnimatorControllerParameter (the engine): a parameter of an animator
// controller, named and typed.
namespace UnityEngine
{
    public class AnimatorControllerParameter
    {
        public string name;
        public AnimatorControllerParameterType type;

        public int nameHash => Animator.StringToHash(name);
    }
}
