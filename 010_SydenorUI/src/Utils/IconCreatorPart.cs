/*
 * Component holding three scene cameras and an array of parent transforms.
 */
using UnityEngine;

namespace Sydenor.UI.Utils;

public class IconCreatorPart : MonoBehaviour
{
    public Camera Camera;
    public Camera CameraBlack;
    public Camera CameraWhite;

    public Transform[] Parents;
}
