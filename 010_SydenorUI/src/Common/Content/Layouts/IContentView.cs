/*
 * Contract for a view built from an IContentContainer. Set and Refresh both take the container,
 * ShowErrorView toggles an error state, and GetVerticalPosition returns a child ContainerView's
 * top and bottom as a pair.
 */
using System;
using Sydenor.UI.Common.Content.ContainerViews;
using UnityEngine;
using Sydenor.UI.Common.Content.Layouts;
using Sydenor.Backend.ContentProvider.Container;

namespace Sydenor.UI.Common.Content.Layouts
{
    public interface IContentView
    {
        void Set(IContentContainer container);
        void Refresh(IContentContainer container);
        bool ContainersLoaded();
        void ShowErrorView(bool show);
        Action RetryLoadCallback { get; set; }
        
        (float Top, float Bottom) GetVerticalPosition(ContainerView item);
    }
}
