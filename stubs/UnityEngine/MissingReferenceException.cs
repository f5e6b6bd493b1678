// Stand-in for UnityEngine.MissingReferenceException (the engine): thrown when code reaches an
// engine object that has been destroyed.
using System;

namespace UnityEngine
{
    public class MissingReferenceException : Exception
    {
    }
}
