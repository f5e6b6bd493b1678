/*
 * Lists rider rows with single selection and remembers which rider was selected across data
 * reloads. Every selection goes through OnItemSelected, where UpdateSelection clears the Selected
 * flag on visible rows, sets it on the selected ones and stores the rider's FirebaseUid. After the
 * controller reloads data, it raises NeedReselectLastItem. The next Update then calls
 * ReselectLastItem, which selects the remembered rider if it is visible, or otherwise the first
 * visible row.
 */
using Sydenor.Backend.Event.Model;
using PeldaRia.Logging;
using PeldaRia.UI;
using PeldaRia.UI.ListView;
using UnityEngine;

namespace Sydenor.UI.Event.StartList
{
    public class RacersListView : UIListView
    {
        public RacersListViewController Controller { get; private set; }
        public bool NeedReselectLastItem { get; set; } = false;

        private string selectedItemFirebaseUid = string.Empty;

        protected override void Awake()
        {
            base.Awake();

            // The controller is added to this same object, and its Awake finds this view through
            // GetComponent.
            Controller = AddComponent<RacersListViewController>();
        }

        protected override void Initialize()
        {
            base.Initialize();

            AllowsMultipleSelection = false;
            OnItemSelected.AddListener(UpdateSelection);
            
            SetScrollbarThickness(6);
            global::Sydenor.UI.Common.Factories.ScrollViewFactory.SetStyle(this);
        }

        /// <summary>
        /// Selection is raised through the event rather than applied directly, so UpdateSelection
        /// and any other listeners, such as the screen's right-column update, all run.
        /// </summary>
        public void SetSelectedItem(RacersListItemView listViewItem)
        {
            var path = GetPath(listViewItem);
            OnItemSelected.Invoke(path.section, path.row);
        }

        public void ReselectLastItem()
        {
            // If we had a previosly selected item, and it's currently visible, try select it again
            if (!string.IsNullOrEmpty(selectedItemFirebaseUid))
            {
                // Only visible rows are searched. A remembered rider that is scrolled out of view
                // falls back to the first row.
                foreach (RacersListItemView listItem in VisibleItems)
                {
                    if (listItem.Data.FirebaseUid == selectedItemFirebaseUid)
                    {
                        SetSelectedItem(listItem);
                        return;
                    }
                }
            }

            // Otherwise select the first item, if we have some
            if (this.VisibleItems.Length > 0)
            {
                SetSelectedItem((RacersListItemView)this.VisibleItems[0]);
            }
        }

        protected override void Update()
        {
            base.Update();

            // The flag is cleared after the call, so reselection runs once per reload, on a later
            // frame than the SetItems call that raised it.
            if (NeedReselectLastItem)
            {
                ReselectLastItem();
                NeedReselectLastItem = false;
            }
        }

        private void UpdateSelection(int section, int row)
        {
            var path = new ListViewPath(section, row);
            this.SelectItem(path);
            
            // All visible rows are reset first. Without this, the previously selected row would
            // keep its highlight, because selection is single.
            foreach (RacersListItemView aux in this.VisibleItems)
            {
                aux.Selected = false;
            }

            foreach (var selectedPath in this.SelectedPaths)
            {
                RacersListItemView sensor = (RacersListItemView) this.GetVisibleItem(selectedPath);
                sensor.Selected = true;
            }
            
            // The uid is kept so ReselectLastItem can find the same rider after the list is
            // rebuilt and rows are reused.
            var visibleItem = GetVisibleItem(path) as RacersListItemView;
            selectedItemFirebaseUid = visibleItem.Data.FirebaseUid;
        }
    }
}
