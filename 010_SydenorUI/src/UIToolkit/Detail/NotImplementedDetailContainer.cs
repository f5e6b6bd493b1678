/*
 * Fallback view for container types that have no dedicated view. GetForContainer builds the closed
 * generic type from the container's runtime type by reflection and passes the container to its
 * constructor. The constructor registers a callback that only warns and logs the missing view. In
 * debug builds it also shows a label naming the type, then loads the container through the base
 * class.
 */
using Sydenor.Backend.ContentProvider.Container;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using System;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Detail;

public class NotImplementedDetailContainer<TContainer> : DetailContainerScript where TContainer : IContentContainer
{
    public static DetailContainerScript GetForContainer(IContentContainer container)
    {
        // Closing the generic over the runtime type makes the registered callback key equal
        // container.GetType(), which SetLoadedContainer looks up.
        return (DetailContainerScript)Activator.CreateInstance(
            typeof(NotImplementedDetailContainer<>).MakeGenericType(container.GetType()),
            container);
    }

    public NotImplementedDetailContainer(TContainer dataContainer):
        base(new VisualElement { name = $"MissingContainer-{typeof(TContainer).Name}" })
    {
        // Must come before InitContainer, which may call SetLoadedContainer at once; without a
        // callback for the type, that call logs an error instead.
        RegisterContainerLoaded<TContainer>(Set);
        Log.Error("No container view implemented for container of type {Type}, address {Address}", typeof(TContainer).FullName, dataContainer.Address);
        // The explanatory label is added only in debug builds; otherwise the element stays empty.
        if (UIController.Instance.BuildConfig.IsDebug)
        {
            Root.style.marginBottom = 80f;
            Label tex = new();
            tex.AddToClassList("bold24", "default", "rich-text-label");
            tex.style.maxWidth = 840f;
            tex.style.whiteSpace = WhiteSpace.Normal;
            tex.style.overflow = Overflow.Hidden;
            tex.text = $"No container view implemented for container of type <b>{typeof(TContainer).FullName}</b>";
            Root.Add(tex);
        }
        InitContainer(dataContainer);
    }

    /// <summary>
    /// Reloaded data is never displayed; each load only logs a warning.
    /// </summary>
    private void Set(TContainer container) => Log.Warn("Trying to set data for not implemented view for container of type {Type}", typeof(TContainer).FullName);
}
