// Stand-in for UnityEngine.Video.VideoRenderMode (the engine's video module): where a video player's frames go.
namespace UnityEngine.Video
{
    public enum VideoRenderMode
    {
        CameraFarPlane,
        CameraNearPlane,
        RenderTexture,
        MaterialOverride,
        APIOnly
    }
}
