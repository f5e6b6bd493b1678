/*
 * Base view for list rows, turning a click or a submit into a selection on the enclosing
 * UIListView. Initialize adds the Selectable that backs Interactable, so that property is only
 * usable afterwards. A separator line is created on first access to Separator and then kept at
 * full width in LayoutChildren.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace PeldaRia.UI.ListView
{
    public class UIListViewItem : UIView, IPointerClickHandler, ISubmitHandler
    {
        /// <summary>
        /// Height given to separators created after this value changes.
        /// </summary>
        public static float DefaultSeparatorHeight = 1.0f;

        public virtual Selectable SelectableComponent { get; private set; }

        public UIView Separator
        {
            get
            {
                if (separator == null)
                {
                    separator = CreateSeparator(transform);
                }

                return separator;
            }
        }

        public string RecycleId { get; set; }

        /// <summary>
        /// Defaults to true in Initialize; false makes the list park the row instead of pooling or
        /// destroying it.
        /// </summary>
        public bool AutoDestroy { get; set; }
        public bool Interactable {
            get => SelectableComponent.interactable;
            set {
                SelectableComponent.interactable = value;
            }
        }

        private UIView separator;

        protected override void Initialize()
        {
            base.Initialize();

            AutoDestroy = true;
            SelectableComponent = AddComponent<Selectable>();
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();

            // Reads the field, so layout never creates a separator nobody asked for.
            if (separator != null)
            {
                Separator.Width = Width;
                Separator.Layout(0.5f, 1.0f, 0.5f, 1.0f, 0.0f, 0.0f, 0.0f, 0.0f);
            }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            Select();
        }

        public virtual void OnSubmit(BaseEventData eventData)
        {
            Select();
        }

        /// <summary>
        /// Does nothing when the selectable is inactive or not interactable, which is the case
        /// while the list's AllowsSelection is off. The list is found among the parents, and rows
        /// it does not track, such as pooled ones, are ignored. Selection state is updated before
        /// OnItemSelected fires.
        /// </summary>
        protected void Select()
        {
            if (!SelectableComponent.IsActive() || !Interactable)
            {
                return;
            }

            UIListView listView = GetComponentInParent<UIListView>();

            if (listView != null)
            {
                ListViewPath path = listView.GetPath(this);

                if (path != ListViewPath.MinValue && path != ListViewPath.MaxValue)
                {
                    listView.SelectItem(path);
                    listView.OnItemSelected.Invoke(path.section, path.row);
                }
            }
        }

        private UIView CreateSeparator(Transform parent)
        {
            UIView separator = UIRect.Create<UIView>(parent);
            separator.name = "Separator";
            separator.BackgroundColor = Color.grey;
            separator.Height = DefaultSeparatorHeight;
            return separator;
        }
    }
}
