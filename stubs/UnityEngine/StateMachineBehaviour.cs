// Stand-in for UnityEngine.StateMachineBehaviour (the engine): a script on an animator state, told
// when a state is entered. The stand-in's controllers hold no states that carry one.
namespace UnityEngine
{
    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }
    }
}
