/*
 * Mobile About layout. It replaces the base sizes with rounded fixed values, pins the title to the
 * top with the logo below it, and grows both top frames to the height of the taller column, with a
 * floor.
 */
using UnityEngine;
using Sydenor.UI.Common.Title;
using PeldaRia.UI;

namespace Sydenor.UI.Menu
{
    public class AboutScreenMobile : AboutScreenBase
    {
        private const int MinTopFrameHeight = 300;

        protected override TitleViewBase CreateTitleView() => Create<TitleViewMobile>(transform);

        protected override void SetupSizes()
        {
            // Rounded to whole units; e.g. 9.84 becomes 10, 19.68 becomes 20 and 6.56 becomes 7.
            halfSpacing = Mathf.RoundToInt(9.84f);
            spacing = Mathf.RoundToInt(19.68f);

            viewTitleSize = Mathf.RoundToInt(20.5f);
            regularSize = Mathf.RoundToInt(13.12f);
            largeSize = Mathf.RoundToInt(15.58f);

            sp8 = Mathf.RoundToInt(6.56f);
            sp16 = Mathf.RoundToInt(13.12f);
            sp22 = Mathf.RoundToInt(18.04f);
            sp24 = Mathf.RoundToInt(19.68f);
            sp32 = Mathf.RoundToInt(26.24f);
            sp40 = Mathf.RoundToInt(32.80f);
            sp112 = Mathf.RoundToInt(91.84f);

            // 344.40 rounds to 344.
            TopFramesWidth = Mathf.RoundToInt(344.40f);
            TopFramesHeight = MinTopFrameHeight;
            BottomFrameHeight = 32;

            // 344 minus 22.96 is 321.04, which rounds to 321.
            contentWidth = Mathf.RoundToInt(TopFramesWidth - 22.96f);
        }

        protected override void LayoutHeader()
        {
            title.Size = new Vector2(Width, 32f);
            title.Layout(0.5f, 0f, 0.5f, 0f);
            // The logo's top sits sp40, which is 33 here, below the title.
            logo.Layout(0.5f, 0f, 0.5f, 0f, 0, title.Bottom + sp40);
        }

        protected override void UpdateBackgroundColumnsHeight(int leftHeight, int rightHeight)
        {
            // Both frames take the tallest of the two columns and the 300 minimum, plus two
            // spacings; e.g. columns of 250 and 280 give 300 + 20 + 20 = 340.
            float topFraneHeight = Mathf.Max(new int[] {leftHeight, rightHeight, MinTopFrameHeight });
            TopFramesHeight = Mathf.RoundToInt(topFraneHeight + spacing + spacing);
            mainInfoBackgroundLeft.Size = new Vector2(TopFramesWidth, TopFramesHeight);
            mainInfoBackgroundRight.Size = new Vector2(TopFramesWidth, TopFramesHeight);
        }
    }
}
