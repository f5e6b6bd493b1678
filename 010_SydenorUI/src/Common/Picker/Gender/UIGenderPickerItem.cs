/*
 * Gender palette entry: draws the gender icon on a black foreground and reports its stored
 * GenderViewData when clicked.
 */
using Sydenor.UI.Common.Consts;
using PeldaRia.UI;
using UnityEngine;

namespace Sydenor.UI.Common.Picker.Gender
{
    public class UIGenderPickerItem: UIPickerItem<GenderViewData>
    {
        private UIImage icon;
        
        public GenderViewData Data { get; private set; }

        protected override void Initialize()
        {
            base.Initialize();
            icon = Create<UIImage>(Foreground.transform);
            Foreground.BackgroundColor = Colors.Black;
            
            // Data is read at click time, so the action receives whatever SetItem last stored.
            OnClick.AddListener(() => ItemClickedAction?.Invoke(Data));
        }

        public override void SetItem(GenderViewData item)
        {
            Data = item;
            icon.Sprite = item.Icon;
            // Shows the sprite at half its native size and tints it by gender: blue for Male, pink
            // for Female, white otherwise.
            icon.Size = icon.NativeSize / 2;
            icon.Color = GetIconColor(item.Gender);
        }

        private UnityEngine.Color GetIconColor(Backend.User.UserGender gender)
        {
            switch (gender)
            {
                case Backend.User.UserGender.Male:
                    return Colors.Blue;
                case Backend.User.UserGender.Female:
                    return Colors.Pink;
                default:
                    return Colors.White;
            }
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();
            
            icon.Layout(0.5f, 0.5f, 0.5f, 0.5f, 0, 0, 0, 0);
        }
    }
}
