/*
 * A training screen widget exposing its root visual element.
 */
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Training.Customization
{
    public interface ITrainingScreenWidget
    {
        VisualElement Root { get; }
    }
}
