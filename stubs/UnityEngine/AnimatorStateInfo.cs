// Stand-in for UnityEngine.AnimatorStateInfo (the engine): what an Animator layer plays.
namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        internal AnimatorStateInfo(int fullPathHash, int shortNameHash, float normalizedTime, bool loop)
        {
            this.fullPathHash = fullPathHash;
            this.shortNameHash = shortNameHash;
            this.normalizedTime = normalizedTime;
            this.loop = loop;
        }

        public int fullPathHash { get; }
        public int shortNameHash { get; }

        // Whole loops played plus the fraction of the current one.
        public float normalizedTime { get; }
        public bool loop { get; }
    }
}
