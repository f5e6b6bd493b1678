// Stand-in for UnityEngine.RangeAttribute (the engine): limits a field's value in the editor.
namespace UnityEngine
{
    [System.AttributeUsage(System.AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
    public sealed class RangeAttribute : System.Attribute
    {
        public readonly float min;
        public readonly float max;

        public RangeAttribute(float min, float max)
        {
            this.min = min;
            this.max = max;
        }
    }
}
