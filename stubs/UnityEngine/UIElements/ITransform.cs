// Stand-in for UnityEngine.UIElements.ITransform (the engine's UI Toolkit): an element's own position, rotation and scale.
namespace UnityEngine.UIElements
{
    public interface ITransform
    {
        Vector3 position { get; set; }

        Quaternion rotation { get; set; }

        Vector3 scale { get; set; }
    }
}
