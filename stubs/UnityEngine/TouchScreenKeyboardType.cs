// Stand-in for UnityEngine.TouchScreenKeyboardType (the engine): the on-screen keyboard a text
// field asks for; there is none on the desktop player.
namespace UnityEngine
{
    public enum TouchScreenKeyboardType
    {
        Default = 0,
        NumbersAndPunctuation = 2,
        DecimalPad = 11
    }
}
