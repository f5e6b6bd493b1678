/*
 * Gender variant of the picker. Items carry GenderViewData, the preview and each palette entry
 * show its icon, and the selected entry is matched by its Gender value alone.
 */
using PeldaRia.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Sydenor.UI.Common.Picker.Gender
{
    public class UIGenderPicker: UIPicker<GenderViewData>
    {
        private UIGenderPickerItem item;
        
        public override UIPickerItem<GenderViewData> Item
        {
            get
            {
                if (item == null)
                {
                    item = Create<UIGenderPickerItem>(transform);
                }
                return item;
            }
        }
        
        public override void Set(GenderViewData currentSelectedItem, params GenderViewData[] allItems)
        {
            base.Set(currentSelectedItem, allItems);
            SetItem(currentSelectedItem);
            foreach (var color in allItems)
            {
                var item = Create<UIGenderPickerItem>(paletteGrid.transform);
                item.SetItem(color);
                item.ItemClickedAction = ItemSelected;
            }

        }

        /// <summary>
        /// The preview delegates to the item's own SetItem, so its icon, size and tint are set
        /// together.
        /// </summary>
        public override void SetItem(GenderViewData genderData)
        {
            Item.SetItem(genderData);
        }
        
        /// <summary>
        /// Casts each grid child and the preview to UIGenderPickerItem and compares their Gender,
        /// so the first entry with the preview's gender wins. Returns 0 if none matches.
        /// </summary>
        protected override int GetSelectedItemIndex()
        {
            for (var childIndex = 0; childIndex < ItemCount; childIndex++)
            {
                var item = GetPickerItem(childIndex) as UIGenderPickerItem;
                if (item.Data.Gender == ((UIGenderPickerItem) Item).Data.Gender)
                {
                    return childIndex;
                }
            }

            return 0;
        }
    }
}
