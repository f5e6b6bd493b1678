/*
 * Content menu button whose resting icon uses the design's default text colour.
 */
using Sydenor.UI.Common.Consts;
using UnityEngine;

namespace Sydenor.UI.ContentMenu.Buttons
{
    public class BackContentMenuButton : ContentMenuButton
    {
        protected override Color DefaultIconColor => Colors.Design3.Text.Default;
    }
}
