/*
 * Shows a fixed row of four value-and-unit pairs, created once in Initialize and spaced by a
 * HorizontalLayoutGroup. Callers fill a slot by its index through SetValueUnits.
 */
using PeldaRia.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Sydenor.UI.Device
{
    public class DeviceValuesView : UIView
    {
        
        public const int ValuesCount = 4;
        
        /// <summary>
        /// Has one slot per value; SetValueUnits accepts only indices 0 to ValuesCount - 1, and any
        /// other index throws IndexOutOfRangeException.
        /// </summary>
        ValueView[] valueView = new ValueView[ValuesCount];
        HorizontalLayoutGroup layout;
        
        protected override void Initialize()
        {
            base.Initialize();

            layout = AddComponent<HorizontalLayoutGroup>();

            for(int i=0; i<ValuesCount; i++) {
                valueView[i] = Create<ValueView>(transform, $"{nameof(valueView)}{i}");
            }
        }
        
        /// <summary>
        /// The group is told not to size or stretch its children, so each ValueView keeps its own
        /// size and the row is spaced 24px apart and centred.
        /// </summary>
        protected override void LayoutChildren()
        {
            base.LayoutChildren();

            layout.childControlWidth = false;
            layout.childControlHeight = false;
            layout.childForceExpandHeight = false;
            layout.childForceExpandWidth = false;
            layout.spacing = 24;
            layout.childAlignment = TextAnchor.MiddleCenter;
        }

        public void SetValueUnits(int index, string value, string unit) {
            valueView[index].Set(value, unit);
        }

    }
}
