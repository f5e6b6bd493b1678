// Stand-in for UnityEngine.Camera (the engine): a behaviour that draws no scene (a render clears
// its target texture to the background colour); main is the first enabled camera on an active
// object tagged "MainCamera".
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

        private Matrix4x4? projectionMatrixField;

        public int cullingMask { get; set; } = -1;

        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;

        public float depth { get; set; }

        public float fieldOfView { get; set; } = 60f;

        public float nearClipPlane { get; set; } = 0.3f;

        public float farClipPlane { get; set; } = 1000f;

        // The camera now drawing; nothing draws, so none.
        public static Camera current => null;

        // Until one is set, the perspective of fieldOfView and the clip planes at the screen's aspect.
        public Matrix4x4 projectionMatrix
        {
            get
            {
                if (projectionMatrixField.HasValue)
                    return projectionMatrixField.Value;
                float f = 1f / (float)System.Math.Tan(fieldOfView * Mathf.Deg2Rad / 2f);
                float aspect = (float)Screen.width / Screen.height;
                return new Matrix4x4
                {
                    m00 = f / aspect,
                    m11 = f,
                    m22 = -(farClipPlane + nearClipPlane) / (farClipPlane - nearClipPlane),
                    m23 = -2f * farClipPlane * nearClipPlane / (farClipPlane - nearClipPlane),
                    m32 = -1f
                };
            }
            set => projectionMatrixField = value;
        }

        public RenderTexture targetTexture { get; set; }

        public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);

        // No scene is drawn: the target texture is cleared to the background colour, opaque.
        public void Render()
        {
            var target = targetTexture;
            if (target == null)
                return;
            var clear = backgroundColor;
            clear.a = 1f;
            target.pixels = new Color[target.width * target.height];
            System.Array.Fill(target.pixels, clear);
        }

        // The size in pixels of what it draws into: its target texture, else the screen.
        public int pixelWidth => targetTexture != null ? targetTexture.width : Screen.width;

        public int pixelHeight => targetTexture != null ? targetTexture.height : Screen.height;

        // Width over height of what it draws into.
        public float aspect
        {
            get => aspectField ?? (targetTexture != null ? (float)targetTexture.width / targetTexture.height : (float)Screen.width / Screen.height);
            set => aspectField = value;
        }

        private float? aspectField;

        // Where a world point falls in the view: x and y from 0 to 1 across it, z the distance in
        // front of the camera (negative behind it), by the field of view and aspect.
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            var local = transform.InverseTransformPoint(position);
            float f = 1f / (float)System.Math.Tan(fieldOfView * Mathf.Deg2Rad / 2f);
            float x = local.x * f / aspect / local.z;
            float y = local.y * f / local.z;
            return new Vector3(x * 0.5f + 0.5f, y * 0.5f + 0.5f, local.z);
        }

        // Whether it projects without perspective; the projection matrix is not changed by it here.
        public bool orthographic { get; set; }
    }
}
