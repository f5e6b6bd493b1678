// Stand-in for TMPro.TMP_CharacterInfo (TextMesh Pro): where one character of a laid-out text sits.
using UnityEngine;

namespace TMPro
{
    public struct TMP_CharacterInfo
    {
        public char character;

        public int lineNumber;

        public Vector3 topLeft;

        public Vector3 bottomLeft;

        public Vector3 topRight;

        public Vector3 bottomRight;
    }
}
