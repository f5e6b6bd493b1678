// Stand-in for UnityEngine.SerializeField (the engine): marks a private field that the engine saves
// with the object and copies when it is instantiated (Object.CopyFieldsTo looks for it by name).
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }
}
