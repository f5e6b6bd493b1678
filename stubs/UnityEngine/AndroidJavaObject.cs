// Stand-in for UnityEngine.AndroidJavaObject (the engine): a handle to an object in the Android
// Java VM. The desktop player has no Java VM, so creating one fails, as it does in the engine off
// Android.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args)
        {
            throw NoJavaVm(className);
        }

        // Only the calls the code makes are here; none can be reached, since no instance exists.
        public T Call<T>(string methodName, params object[] args)
        {
            throw NoJavaVm(methodName);
        }

        public T GetStatic<T>(string fieldName)
        {
            throw NoJavaVm(fieldName);
        }

        public virtual void Dispose()
        {
        }

        internal static Exception NoJavaVm(string name)
        {
            return new PlatformNotSupportedException("No Java VM in the desktop player: " + name);
        }
    }
}
