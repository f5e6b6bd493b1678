/*
 * Base for detail-screen views that each show one content container. InitContainer stores the
 * container and either applies it at once or, for an empty composite container, defers loading
 * until a 100 ms poll finds the element near the visible screen. ReloadContainerAsync fetches on a
 * background thread, returns to the main thread and passes the result to the callback that
 * subclasses registered for its exact type through RegisterContainerLoaded. Expiry metadata
 * schedules a later reload. A ContainerUpdatedMessage for a sub-address also triggers a reload.
 */
using Caliburn.Micro;
using JetBrains.Annotations;
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.ContentProvider.Container;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Common.Navigation;
using PeldaRia; // NOTE: for extension
using PeldaRia.Utils.Threading;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Sydenor.Backend.ContentProvider.Messages;
using Sydenor.Backend.Settings;
using PeldaRia.Utils;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Detail;

/// <summary>
/// Base class of elements used to display main containers on the detail screen.
/// </summary>
public abstract class DetailContainerScript : UitkTemplateScript, IHandle<ContainerUpdatedMessage>
{
    private readonly IContentProvider contentProvider;

    protected IAddressable containerAddress;
    private IContentContainer container;
    private CancellationTokenSource cts;
    /// <summary>
    /// Set by InitContainer for an empty composite container; cleared just before the deferred
    /// first fetch starts.
    /// </summary>
    private bool deferredLoad;
    /// <summary>
    /// Decides how a failed fetch is handled: before any success it logs an error and shows the
    /// loading error, afterwards it only warns and keeps the old content.
    /// </summary>
    private bool alreadyLoaded;

    /// <summary>
    /// Keyed by the exact runtime type, because SetLoadedContainer looks up
    /// contentContainer.GetType(); a subtype of a registered type gets no match.
    /// </summary>
    private readonly Dictionary<Type, Action<IContentContainer>> containerReloaded = new();
    protected readonly Dictionary<string, Func<string, VisualElement, VisualElement>> tooltipBuilders = new();
    /// <summary>
    /// Kept so that a new expiry, or none, can pause the earlier scheduled reload.
    /// </summary>
    private IVisualElementScheduledItem scheduledExpirationReload;

    [UsedImplicitly]
    public virtual int DefaultFocusPriority { get; } = 0;

    public IAddressable Address => containerAddress;

    protected IContentContainer CurrentContainer => container;

    protected DetailContainerScript(VisualElement root): base(root)
    {
        contentProvider = IoC.Get<IContentProvider>();
        root.AddToClassList("detail-container-instance");
        // Lets code that only holds the root element get back to this script.
        root.userData = this;
    }

    /// <summary>
    /// Returns null when no builder is registered for the key.
    /// </summary>
    public VisualElement TryBuildTooltip(string key, VisualElement target)
    {
        if (tooltipBuilders.TryGetValue(key, out Func<string, VisualElement, VisualElement> builder))
        {
            return builder(key, target);
        }
        return null;
    }

    public void Reload()
    {
        if (containerAddress == null)
        {
            Log.Error("Cannot reload container in script of type {Type} because it has no address set", GetType().Name);
            return;
        }

        // Runs the fetch without awaiting it; AsyncCall receives the caller name.
        ReloadContainerAsync().AsyncCall(memberName: nameof(Reload));
    }

    public void InitContainer(IContentContainer contentContainer)
    {
        container = contentContainer;
        containerAddress = contentContainer.Address;
        if (container is ICompositeContentContainer { IsEmpty: true })
        {
            // Empty composite container: defer initial load until it is about to become visible
            deferredLoad = true;
            return;
        }
        SetLoadedContainer(container);
    }

    /// <summary>
    /// Common path for the first load and for every reload: it marks the container loaded, hands it
    /// to the typed callback, rescans the parent screen and re-arms expiry.
    /// </summary>
    private void SetLoadedContainer(IContentContainer contentContainer)
    {
        alreadyLoaded = true;
        container = contentContainer;
        containerAddress = contentContainer?.Address;

        if (!containerReloaded.TryGetValue(contentContainer.GetType(), out var setAction))
        {
            Log.Error(
                "Container script of type {Type} does not have registered reload callback, cannot set reloaded container of address {Address}",
                GetType().Name, containerAddress);
            return;
        }

        setAction(container);
        ParentScreen?.ReScan();

        // Only BaseCompositeContentContainer carries expiry metadata; any other container passes
        // null, which just clears the old schedule.
        SetExpiration(((contentContainer as BaseCompositeContentContainer)?.MetaData?.ExpiresAtUtc));
    }

    /// <summary>
    /// Expiring in 30 seconds or already past gives a reload in 60000 ms. Expiring in 2 hours gives
    /// a reload in 2 hours. More than 7 days ahead schedules nothing.
    /// </summary>
    private void SetExpiration(DateTime? expirationUtc)
    {
        scheduledExpirationReload?.Pause();
        scheduledExpirationReload = null;
        if (expirationUtc == null)
        {
            return;
        }

        TimeSpan timeFromNow = expirationUtc.Value - DateTime.UtcNow;
        if (timeFromNow > TimeSpan.FromDays(7))
        {
            return;
        }

        if (timeFromNow < TimeSpan.FromMinutes(1))
        {
            // If we are already past expiration, prevent spam.
            timeFromNow = TimeSpan.FromMinutes(1);
        }

        // Runs Reload once after the delay; the cast truncates fractional milliseconds.
        scheduledExpirationReload = Root.schedule.Execute(Reload).StartingIn((long)timeFromNow.TotalMilliseconds);
    }

    protected virtual void SetLoadingError() { }

    private async Task ReloadContainerAsync()
    {
        // Cancels the token of any earlier fetch, so that fetch ends in the
        // OperationCanceledException branch if the provider honours the token.
        cts?.Cancel();
        cts = new CancellationTokenSource();
        CancellationToken token = cts.Token;

        await Awaitable.BackgroundThreadAsync();

        IContentContainer result = null;
        try
        {
            result = await contentProvider.GetContentContainerAsync(containerAddress, forceLoad: true, ct: token);
            if (result == null)
            {
                // A null result is turned into an exception so it goes through the same error
                // handling as a failed fetch.
                throw new Exception("Content provider returned null container");
            }
        }
        catch (OperationCanceledException)
        {
            return;
        }
        catch (Exception ex)
        {
            // On a first-load failure execution falls through with result still null, which leads
            // to SetLoadingError below.
            if (alreadyLoaded)
            {
                Log.Warn(ex, "Error reloading container of address {Address}, still showing old state", containerAddress);
                return;
            }
            else
            {
                Log.Error(ex, "Error loading container of address {Address}", containerAddress);
            }
        }

        // UI elements may only be changed on the main thread.
        await Awaitable.MainThreadAsync();
        // The element left its panel during the fetch, so the result is dropped.
        if (Root?.panel == null)
        {
            return;
        }

        if (result == null)
        {
            SetLoadingError();
        }
        else
        {
            SetLoadedContainer(result);
        }
    }

    /// <summary>
    /// Wraps a typed setter in a callback keyed by TContainer, replacing any earlier one for that
    /// type; a container of another type is logged and ignored.
    /// </summary>
    protected void RegisterContainerLoaded<TContainer>(Action<TContainer> setAction)
        where TContainer : IContentContainer
    {
        containerReloaded[typeof(TContainer)] = c =>
        {
            TContainer container;
            if (c is TContainer tp)
            {
                container = tp;
            }
            else
            {
                Log.Error("Reloaded container of address {Address} is of type {ActualType} instead of {WantedType}", containerAddress, c.GetType().FullName, typeof(TContainer).FullName);
                return;
            }
            setAction?.Invoke(container);
        };
    }

    protected override void OnAttach(AttachToPanelEvent a)
    {
        base.OnAttach(a);
        // Polls every 100 ms while attached; the check returns at once unless a deferred load is
        // pending.
        Root.schedule.Execute(CheckVisibilityForDeferredLoad).Every(100);
    }

    private void CheckVisibilityForDeferredLoad()
    {
        if (!deferredLoad)
        {
            return;
        }

        Rect screenRect = ParentScreen.RootVisualElement.worldBound;
        Rect myRect = Root.worldBound;
        // Screens of 100 or fewer units in either dimension, or a zero-size element, count as
        // hidden.
        if (screenRect.width <= 100 || screenRect.height <= 100 || myRect.width < 1 || myRect.height < 1)
        {
            // Ignore hidden screen
            return;
        }

        // With the screen bottom at 1080, an element starting at y 1400 waits (above 1330), while
        // one at 1300 starts loading.
        if (myRect.yMin > screenRect.yMax + 250)
        {
            // Actually located far below screen bottom, wait some more
            return;
        }

        // Starting to be visible soon
        deferredLoad = false;
        ReloadContainerAsync().AsyncCall(memberName: nameof(CheckVisibilityForDeferredLoad));
    }

    public virtual void NestedNavigation(
        INavigationSetup navigation,
        UitkNavigation.NavTarget up = default,
        UitkNavigation.NavTarget down = default,
        UitkNavigation.NavTarget left = default,
        UitkNavigation.NavTarget right = default
    )
    {
        // Every focusable element in Root's subtree gets the same four targets, each with Root
        // prepended.
        var focusables = Root.Query().Where(x => x.focusable).ToList();
        foreach (VisualElement focusable in focusables)
        {
            focusable.Navigation(navigation)
                .Left([left.Prepend(Root)])
                .Right([right.Prepend(Root)])
                .Up([up.Prepend(Root)])
                .Down([down.Prepend(Root)]);
        }
    }

    void IHandle<ContainerUpdatedMessage>.Handle(ContainerUpdatedMessage message)
    {
        // Messages for unrelated addresses are ignored.
        if (!message.Address.IsSubAddressOf(containerAddress, false))
        {
            return;
        }
        if (Log.IsDebugEnabled && AppConfig.DebugLog.DebugContentProviders)
        {
            Log.Debug("Updating {what} of address {addr}.", GetType().Name, containerAddress);
        }
        containerAddress.WithCacheOmit(true); // make sure we wont get older content while backend catch-up
        Reload();
    }
}
