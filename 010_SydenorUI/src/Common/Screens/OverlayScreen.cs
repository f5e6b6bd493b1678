/*
 * Overlay-style screen with a dark Image on its own GameObject; BackgroundColor reads and writes
 * that Image, so it only works once Initialize has added it.
 */
using Sydenor.UI.Common.Consts;
using PeldaRia.UI;
using UnityEngine.UI;

namespace Sydenor.UI.Common.Screens
{
    public class OverlayScreen : BaseScreen
    {
        protected override void Initialize()
        {
            base.Initialize();

            Style = ScreenStyle.Overlay;
            
            AddComponent<Image>().color = Colors.Black90;
        }

        public UnityEngine.Color BackgroundColor
        {
            get => GetComponent<Image>().color;
            set => GetComponent<Image>().color = value;
        }
    }
}
