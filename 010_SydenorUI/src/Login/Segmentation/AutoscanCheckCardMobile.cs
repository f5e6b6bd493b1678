/*
 * Mobile card with smaller parts: 60 by 60 badges, a 252 by 200 image, a maximum caption font size
 * of 24 and a 344 trim width. The base values are 352 by 280, 28 and 472.
 */
using UnityEngine;

namespace Sydenor.UI.Login.Segmentation
{
    public class AutoscanCheckCardMobile : AutoscanCheckCardBase
    {
        private const int LeftIconSize = 60;

        private const int RightIconSize = 60;

        protected override int GetFontSize() => 19;
        protected override float AnswerLabelFontSize => 24f;
        protected override Vector2 CardImageSize => new(252f, 200f);
        protected override float AnswerLabelTrimSize => 344f;

        protected override Vector2 GetLeftIconSize() => new Vector2(LeftIconSize, LeftIconSize);

        protected override Vector2 GetRightIconSize()=>new Vector2(RightIconSize, RightIconSize);
    }
}
