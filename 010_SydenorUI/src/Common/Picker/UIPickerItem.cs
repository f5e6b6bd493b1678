/*
 * Round palette button: a white 50-unit circle with a Foreground view inset by a 3-unit border,
 * which subclasses color or draw into. ItemClickedAction carries the clicked item's value to the
 * picker.
 */
using System;
using Sydenor.UI.Common.Consts;
using PeldaRia.UI;
using UnityEngine;

namespace Sydenor.UI.Common.Picker
{
    public abstract class UIPickerItem<T>: UIButton
    {
        private const int size = 50;
        private const int borderWidth = 3;
        
        public Action<T> ItemClickedAction { get; set; }

        public UIView Foreground { get; private set; }

        protected override void Initialize()
        {
            base.Initialize();
            
            Foreground = Create<UIView>(transform);

            SetSizes(size, borderWidth);
            BackgroundColor = Colors.White;
            
            AddComponent<MouseOverPointer>();
        }

        /// <summary>
        /// For diameter 50 and border 3 the foreground is 44 square. Corner radii of half each
        /// size, 25 and 22, make both views circles and leave a 3-unit white ring.
        /// </summary>
        private void SetSizes(int diameter, int borderWidth)
        {
            Size = new Vector2(diameter, diameter);
            Foreground.Size = new Vector2(diameter - 2 * borderWidth, diameter - 2 * borderWidth);
            
            this.SetCornerRadius(diameter / 2);
            Foreground.SetCornerRadius((diameter - 2 * borderWidth) / 2);
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();
            
            Foreground.Layout(0.5f, 0.5f, 0.5f, 0.5f, 0, 0, 0, 0);
        }
        
        public abstract void SetItem(T item);

    }
}
