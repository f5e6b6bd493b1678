// Stand-in for UnityEngine.ScriptableObject (the engine): the base of data assets made from scripts.
namespace UnityEngine
{
    public class ScriptableObject : Object
    {
    }
}
