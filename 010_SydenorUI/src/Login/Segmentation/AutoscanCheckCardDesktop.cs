/*
 * Desktop card with 72 by 72 badges, keeping the base defaults for image size, caption font size
 * and caption trim width.
 */
using UnityEngine;

namespace Sydenor.UI.Login.Segmentation
{
    public class AutoscanCheckCardDesktop : AutoscanCheckCardBase
    {
        private const int LeftIconSize = 72;

        private const int RightIconSize = 72;
        protected override int GetFontSize() => 25;

        protected override Vector2 GetLeftIconSize() => new Vector2(LeftIconSize, LeftIconSize);

        protected override Vector2 GetRightIconSize() => new Vector2(RightIconSize, RightIconSize);
    }
}
