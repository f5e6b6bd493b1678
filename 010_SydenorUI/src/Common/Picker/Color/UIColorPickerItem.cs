/*
 * A single color swatch: on click it reports its own foreground color through ItemClickedAction,
 * and SetItem only paints that color.
 */
using PeldaRia.UI;
using UnityEngine;

namespace Sydenor.UI.Common.Picker.Color
{
    public class UIColorPickerItem : UIPickerItem<UnityEngine.Color>
    {
        private const int defaultSize = 50;
        private const int defaultBorderWidth = 3;
        
        protected override void Initialize()
        {
            base.Initialize();
            
            OnClick.AddListener(() => ItemClickedAction?.Invoke(Foreground.BackgroundColor));
        }

        public override void SetItem(UnityEngine.Color color)
        {
            Foreground.BackgroundColor = color;
        }
    }
}
