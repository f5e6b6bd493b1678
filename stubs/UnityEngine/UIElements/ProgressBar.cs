// Stand-in for UnityEngine.UIElements.ProgressBar (the engine's UI Toolkit): the progress bar element.
namespace UnityEngine.UIElements
{
    public class ProgressBar : AbstractProgressBar
    {
    }
}
