/*
 * Training view modes: map or video, with None as the default.
 */
namespace Sydenor.UI.Training
{
    public enum TrainingViewMode
    {
        None,
        Map,
        Video
    }
}
