/*
 * Gives small cards a default size of 364 by 176 units, applied at initialization after the base
 * sets the background.
 */
using Sydenor.UI.Common.Consts;
using PeldaRia.UI;
using UnityEngine;

namespace Sydenor.UI.Workout.Common.Cards
{
    public class CardSmall : CardBase
    {
        public const float DefaultCardWidth = 364.0f;
        public const float DefaultCardHeight = 176.0f;

        protected override void Initialize()
        {
            base.Initialize();
            Size = new Vector2(DefaultCardWidth, DefaultCardHeight);
        }
    }
}
