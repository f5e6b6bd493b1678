/*
 * Adds a progress widget below the components of the base header's main box.
 * LayoutMainBoxComponents takes the running top offset returned by the base layout and passes it
 * through LayoutProgressBar, which moves it past the widget. Callers therefore get the bottom of
 * the last child placed.
 */
using Sydenor.Backend.ContentProvider.Container;
using Sydenor.Backend.ContentProvider.Model;
using Sydenor.UI.Common.Content.ContainerViews.DetailPage.Widgets;
using PeldaRia.UI;

namespace Sydenor.UI.Common.Content.ContainerViews.DetailPage
{
    public class ProgressDetailHeaderView<TContainer> : DetailHeaderView<TContainer> where TContainer : IDataContentContainer<IContentData> 
    {
        private const float ProgressTopMargin = 48;
        
        protected DetailProgressView ProgressView { get; private set; }
        
        protected override void Initialize()
        {
            base.Initialize();
            ProgressView = CreateProgressView(nameof(ProgressView));
        }

        /// <summary>
        /// Virtual so subclasses can supply a different widget; it is parented to MainBox, so its
        /// positions are relative to that box.
        /// </summary>
        protected virtual DetailProgressView CreateProgressView(string goName)
        {
            return UIRect.Create<DetailProgressView>(MainBox, goName);
        }

        protected override float LayoutMainBoxComponents()
        {
            var top = base.LayoutMainBoxComponents();
            LayoutProgressBar(ref top);
            return top;
        }

        /// <summary>
        /// A missing or inactive widget leaves top unchanged. Otherwise, with a base top of 300 and
        /// a widget 82 high, the widget sits at 348 and top becomes 430.
        /// </summary>
        protected virtual void LayoutProgressBar(ref float top)
        {
            if (ProgressView == null || !ProgressView.Active)
            {
                return;
            }
            
            top += ProgressTopMargin;
            ProgressView.Width = MainBoxWidth;
            ProgressView.Top = top;
            ProgressView.Left = 0;
            top += ProgressView.Height;
        }
    }
}
