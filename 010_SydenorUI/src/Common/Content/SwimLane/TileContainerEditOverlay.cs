/*
 * Draws an edit-mode layer over a tile that lets the user mark the tile for removal and undo that
 * mark. The selected flag decides the whole look: when it is false, only a trash button is visible
 * over a clear background, and when it is true, an icon, a label and an undo button appear over a
 * dark fill. Pressing remove or undo, or a tap on the tile routed in through OnTileClicked, flips
 * the flag and reports the new value through OnSelected. InitState sets the flag without reporting
 * it.
 */
using System;
using Sydenor.UI.Common.Buttons;
using Sydenor.UI.Common.Factories;
using Sydenor.UI.Common.Styles;
using PeldaRia.UI;
using UnityEngine;

namespace Sydenor.UI.Common.Content.SwimLane
{
    public class TileContainerEditOverlay : UIView
    {
        #region listeners

        /// <summary>
        /// Receives true when the tile is marked for removal and false when it is unmarked. It is
        /// invoked with no null check, so it must be assigned before the user can press a button.
        /// </summary>
        public Action<Boolean> OnSelected { get; set; }
        
        #endregion
        
        #region properties

        
        #endregion

        #region views

        private SimpleButton removeButton;
        
        private SimpleButton undoButton;
        
        private UIImage removedIcon;
        
        private UILabel removedLabel;
        
        #endregion
        
        #region state
        
        /// <summary>
        /// True means the tile is marked for removal.
        /// </summary>
        private Boolean selected;
        

        #endregion

        protected override void Initialize()
        {
            base.Initialize();

            BackgroundColor = Consts.Colors.Clear;
            
            removeButton = ButtonFactory.Design3.Create(transform, nameof(removeButton), ButtonStyles.Secondary.LargeRoundIcon, icon: Resources.Load<Sprite>("Images/Design3/icon-trash"), action: RemovePressed);
            

            removedIcon = UIRect.Create<UIImage>(transform, nameof(removedIcon));
            removedIcon.Sprite = Resources.Load<Sprite>("Images/Design3/icon-trash");
            removedIcon.Color = Consts.Colors.Design3.Text.Subtle;
            
            removedLabel = LabelFactory.Design3.Create(transform, nameof(removedLabel), LabelStyles.Text24Bold, Consts.Colors.Design3.Text.Subtle, Backend.Translation.I18n.Get("EditCollectionItemRemovedLabel"));
            
            undoButton = ButtonFactory.Design3.Create(transform, nameof(undoButton), ButtonStyles.Secondary.Large, Backend.Translation.I18n.Get("UndoButton"), action: UndoPressed);
            
            // Applies the initial unselected look as soon as the child views exist.
            SetViews();
        }
       
        /// <summary>
        /// Restores a stored selection, for example when edit mode starts or a tile is reused. It
        /// only redraws and does not invoke OnSelected.
        /// </summary>
        public void InitState(Boolean selected)
        {
            this.selected = selected;
            
            SetViews();
        }

        /// <summary>
        /// A tap anywhere on the tile toggles the mark, the same as pressing the visible button.
        /// </summary>
        public void OnTileClicked()
        {
            if (selected)
            {
                UndoPressed();
            }
            else
            {
                RemovePressed();
            }
        }
        
        private void RemovePressed()
        {
            selected = true;
            
            SetViews();
            
            OnSelected.Invoke(selected);
        }
        
        private void UndoPressed()
        {
            selected = false;
            
            SetViews();
            
            OnSelected.Invoke(selected);
        }

        private void SetViews()
        {
            // Exactly one set of controls is shown: the icon, label and undo button when the tile
            // is marked, and the remove button when it is not.
            removedIcon.Active = removedLabel.Active = undoButton.Active = selected;
            removeButton.Active = !selected;
            
            BackgroundColor = selected ? Consts.Colors.Design3.NonContextual.DarkInkBlue.Default : Consts.Colors.Clear;
        }
        
        protected override void LayoutChildren()
        {
            base.LayoutChildren();
            
            // The remove button sits 24 units in from the top and right edges.
            removeButton.Top = 24;
            removeButton.Right = Width - 24;
            
            removedIcon.Size = new Vector2(64f, 64f);
            // The icon, label and undo button are centred horizontally and stacked downward: a
            // 64x64 icon at top 176, the label 6 below it and the undo button 24 below the label.
            removedIcon.CenterX = Width / 2f; 
            removedIcon.Top = 176f; 
            
            removedLabel.TrimWidth();
            removedLabel.CenterX = Width / 2f;
            removedLabel.Top = removedIcon.Bottom + 6f;
            
            undoButton.SetPreferredSize();
            undoButton.CenterX = Width / 2f; 
            undoButton.Top = removedLabel.Bottom + 24f;
        }
    }
}
