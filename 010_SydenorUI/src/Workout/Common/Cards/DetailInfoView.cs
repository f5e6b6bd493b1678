/*
 * Sizes a detail info panel to 203 by 108 units with a deep indigo background at initialization;
 * only the height is public.
 */
using Sydenor.UI.Common.Consts;
using PeldaRia.UI;
using UnityEngine;

namespace Sydenor.UI.Workout.Common.Cards
{
    public class DetailInfoView : UIView
    {
        public const float ViewHeight  = 108.0f;
        protected const float ViewWidth = 203.0f;
        
        protected override void Initialize()
        {
            base.Initialize();
            
            Size = new Vector2(ViewWidth, ViewHeight);
            BackgroundColor = Colors.Design3.NonContextual.DeepIndigo.Default;
        }
    }
}
