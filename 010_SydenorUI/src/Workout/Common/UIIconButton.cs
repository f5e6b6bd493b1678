/*
 * Gives a UIButton a light translucent background while the pointer is over it and clears it to
 * transparent when the pointer leaves, after the base class has handled each event.
 */
using Sydenor.UI.Common.Consts;
using PeldaRia.UI;
using UnityEngine.EventSystems;

namespace Sydenor.UI.Workout.Common
{
    public class UIIconButton : UIButton
    {
        public override void OnPointerEnter(PointerEventData eventData)
        {
            base.OnPointerEnter(eventData);
            BackgroundColor = Colors.Workouts.White24;
        }

        public override void OnPointerExit(PointerEventData eventData)
        {
            base.OnPointerExit(eventData);
            BackgroundColor = Colors.Clear;
        }
    }
}
