/*
 * Defines a MonoBehaviour component that adds no fields, methods or behaviour of its own.
 */
using UnityEngine;

namespace PeldaRia.AR.Characters
{
    public class EditorMultipurposeButton: MonoBehaviour
    {
    }
}
