// Stand-in for UnityEngine.AndroidJavaProxy (the engine): a C# object that implements a Java
// interface, whose methods the Java side calls by name. It holds the interface name; with no Java
// VM in the desktop player nothing calls it but the code itself.
namespace UnityEngine
{
    public class AndroidJavaProxy
    {
        public AndroidJavaProxy(string javaInterface)
        {
            JavaInterface = javaInterface;
        }

        public string JavaInterface { get; }
    }
}
