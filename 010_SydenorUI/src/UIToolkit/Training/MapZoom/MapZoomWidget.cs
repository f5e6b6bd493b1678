/*
 * Wraps a template holding zoom-in and zoom-out buttons, found once in the constructor; callers
 * attach zoom callbacks afterwards through SetActions.
 */
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Training.Customization;
using System;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Training.MapZoom
{
    public class MapZoomWidget : UitkTemplateScript, ITrainingScreenWidget
    {
        private readonly Button zoomIn, zoomOut;

        public MapZoomWidget(VisualElement root) : base(root)
        {
            zoomIn = root.AssertQ<Button>("ZoomInButton");
            zoomOut = root.AssertQ<Button>("ZoomOutButton");
        }

        public void SetActions(Action zoomInAction, Action zoomOutAction)
        {
            // Null actions are tolerated: the lambda's null-conditional call makes that click do
            // nothing.
            zoomIn.Clicked(() => zoomInAction?.Invoke());
            zoomOut.Clicked(() => zoomOutAction?.Invoke());
        }
    }

}
