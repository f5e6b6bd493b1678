// Stand-in for UnityEngine.Camera (the engine): a behaviour that renders nothing; main is the
// first enabled camera on an active object tagged "MainCamera".
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public int targetDisplay { get; set; }

        public static Camera main
        {
            get
            {
                foreach (var go in GameObject.All)
                {
                    if (go.tag != "MainCamera" || !go.activeInHierarchy)
                        continue;
                    var camera = go.GetComponent<Camera>();
                    if (camera != null && camera.enabled)
                        return camera;
                }
                return null;
            }
        }
    }
}
