/*
 * Mobile layout that places the header block on the left and the three cards to its right,
 * centring the whole group horizontally. It uses smaller card sizes, margins and spacing, and it
 * sets up no navigation.
 */
using PeldaRia.UI;
using Sydenor.UI.Common.Styles;
using UnityEngine;
namespace Sydenor.UI.Login.Segmentation
{
    public class AutoscanCheckScreenMobile : AutoscanCheckScreenBase
    {
        protected override LabelStyle TitleStyle() => LabelStyles.Display72;

        protected override LabelStyle SubtitleStyle() => LabelStyles.Text32Bold;

        protected override void GetRequirementCardPosition()
        {
            RequirementCard1.Top = ConnectTrainerHeader.Top - 60;
            RequirementCard1.Left = ConnectTrainerHeader.Right + 40;
        }

        protected override float GetHeaderTrimSize() => 400f;

        protected override void GetConnectHeaderPosition()
        {
            // Centres the header and subtitle vertically; for example, a height of 1080 with
            // heights 100 and 40 gives a top of (1080 − 140) / 2 = 470.
            ConnectTrainerHeader.Top = ((Height - (ConnectTrainerHeader.Height + ConnectTrainerCheckLabel.Height))/ 2f);
            // The group is the header width plus three 344-wide cards plus 48 for the two gaps.
            ConnectTrainerHeader.Left = (Width - (ConnectTrainerHeader.Width + CardWidth * 3 + 48f)) / 2f;
        }

        protected override AutoscanCheckCardBase CreateCheckCard(string name) => global::PeldaRia.UI.UIRect.Create<AutoscanCheckCardMobile>(transform, name);

        protected override int CardWidth => 344;

        protected override float TopMargin => 112f;
        protected override float SmallerSpacing => 16f;

        protected override float BiggerSpacing => 32f;
        protected override int CardHeight => 368;
    }
}
