// Stand-in for TMPro.TextMeshProUGUI (TextMesh Pro): the text graphic of uGUI (see TMP_Text).
namespace TMPro
{
    public class TextMeshProUGUI : TMP_Text
    {
    }
}
