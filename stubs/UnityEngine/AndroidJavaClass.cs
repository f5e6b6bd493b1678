// Stand-in for UnityEngine.AndroidJavaClass (the engine): a handle to a class in the Android Java
// VM; like AndroidJavaObject, it cannot be created in the desktop player.
namespace UnityEngine
{
    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}
