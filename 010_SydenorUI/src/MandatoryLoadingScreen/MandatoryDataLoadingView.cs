/*
 * Shows a spinner and a loading label side by side, centered horizontally as one group and
 * vertically in the view. Both are sized before their widths are summed, so the group stays
 * centered when the translated label changes length.
 */
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Common.Content.ContainerViews;
using Sydenor.UI.Common.Factories;
using Sydenor.UI.Common.Styles;
using Sydenor.Backend.Translation;
using PeldaRia.Common;
using PeldaRia.UI;

namespace Sydenor.UI.MandatoryLoadingScreen
{
    public class MandatoryDataLoadingView : UIView
    {
        private LoadingView loadingView;
        private UILabel loadingLabel;

        #region UIView

        protected override void Initialize()
        {
            base.Initialize();

            loadingView = Create<LoadingView>(transform);
            loadingView.name = "loadingView";

            loadingLabel = LabelFactory.Design3.Create(transform, "loadingLabel", LabelStyles.Uppercase24, Colors.Design3.Text.Default, I18n.Other.Get("mandatoryDataPreparingExperience", true));
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();

            loadingView.SetPreferredSize();
            loadingLabel.TrimSize();

            // Spinner, 32 gap and label; e.g. 64 + 32 + 300 = 396 in a 1920-wide view puts the
            // spinner at 762 and the label at 858.
            var totalWidth = loadingView.Width + loadingLabel.Width + 32;
            loadingView.Left = (Width - totalWidth) / 2;
            loadingView.CenterY = Height / 2;
            
            loadingLabel.Left = loadingView.Right + 32;
            loadingLabel.CenterY = Height / 2;
        }
        
        #endregion
    }
}
