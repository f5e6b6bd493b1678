/*
 * Layered base views that display content containers. The non-generic base defines the load-state,
 * reload and error-overlay contract. The generic layer stores the typed container and lays out an
 * optional title and description within side margins and a capped width. Two subclasses bind that
 * layer to a loader: the single variant uses SingleContainerLoader and re-sets itself on every
 * reload, while the composite variant delegates to CompositeContainerDataLoader and reacts to its
 * OnLoaded and OnError callbacks. Both handle ContainerUpdatedMessage for their own address or any
 * sub-address, and respond by reloading.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.ContentProvider.Container;
using Sydenor.Backend.ContentProvider.LoadMore;
using Sydenor.Backend.ContentProvider.Messages;
using Sydenor.Backend.ContentProvider.Model;
using Sydenor.UI.Common.Factories;
using Sydenor.UI.Common.Styles;
using Sydenor.UI.Common.Views;
using PeldaRia.UI;
using UnityEngine;

namespace Sydenor.UI.Common.Content.ContainerViews
{
   public abstract class DataContainerView : ContainerView
   {
      /// <summary>
      /// Raised through OnStateChanged after a container is set, after a load succeeds, or after a
      /// load fails.
      /// </summary>
      public Action<DataLoadState> StateChanged;

      protected ErrorContainerOverlayView errorView;

      public abstract IAddressable Address { get; }

      public abstract void Init(IContentContainer container);

      public abstract void Reload();

      /// <summary> Used in determining whether the container is ready for a page to be displayed </summary>
      public virtual bool IsNecessaryForPage => false;

      /// <summary>
      /// This should return Ready by default, as there is no state to wait for.
      /// </summary>
      public virtual DataLoadState State => DataLoadState.Ready;

      public virtual bool EmptyContent => false;

      public virtual void OnPageReappeared() { }

      /// <summary>
      /// Views that are necessary for the page return before doing anything, so they never show or
      /// hide the overlay. Hiding only deactivates an overlay that already exists.
      /// </summary>
      protected virtual void ShowErrorView(bool show)
      {
         if (IsNecessaryForPage) return;
         if (!show)
         {
            if (errorView != null)
            {
               errorView.Active = false;
            }
         }
         else
         {
            if (!errorView)
            {
               // The overlay is created only once, on first show. Its Retry is bound to Reload, so
               // retrying repeats this view's own reload path.
               errorView = Create<ErrorContainerOverlayView>(transform, "errorView");
               errorView.Retry = Reload;
            }
            errorView.Active = true;
            // Moving the overlay to the last sibling keeps it drawn above the view's other
            // children.
            errorView.SetAsLastSibling();

            // The layout pass stretches the overlay over the whole view.
            NeedsLayoutChildren = true;

         }
      }

      protected virtual void OnStateChanged(DataLoadState newState) => StateChanged?.Invoke(newState);
      public virtual int RowIndex { get; set; } = 0;
   }

   public abstract class DataContainerView<TContainer> : DataContainerView
     where TContainer : IContentContainer
   {
      protected UILabel headerTitleLabel;
      UILabel descriptionLabel;
      /// <summary>
      /// Assigned only through Set, which also runs the OnContainerSet hook.
      /// </summary>
      protected TContainer ContentContainer { get; private set; }

      public override IAddressable Address => ContentContainer?.Address;

      protected virtual void Set(TContainer container)
      {
         ContentContainer = container;
         OnContainerSet(container);
      }

      protected virtual void OnContainerSet(TContainer container) { }

      /// <summary>
      /// A null or empty title or description destroys the matching label if one exists. Otherwise
      /// the label is created on first use with its fixed style and colour, and its text is
      /// updated.
      /// </summary>
      public void SetTitles(string title, string description = null)
      {
         if (title == null || string.IsNullOrEmpty(title))
         {
            if (headerTitleLabel != null) Destroy(headerTitleLabel.gameObject);
         }
         else
         {
            if (headerTitleLabel == null) headerTitleLabel = LabelFactory.Design3.Create(transform, "titleLabel", LabelStyles.Uppercase24,
              Consts.Colors.Design3.Text.Default);
            headerTitleLabel.Text = title;
         }

         if (description == null || string.IsNullOrEmpty(description))
         {
            if (descriptionLabel != null) Destroy(descriptionLabel.gameObject);
         }
         else
         {
            if (descriptionLabel == null) descriptionLabel = LabelFactory.Design3.Create(transform, "descriptionLabel",
              LabelStyles.Text24Bold, Consts.Colors.Design3.Text.Muted);
            descriptionLabel.Text = description;
         }
         NeedsLayoutChildren = true;
      }

      // We don't want to double add spacing to the screen on the dashboard
      bool IsDashboardScreen => ContentContainer != null && ContentContainer.Address != null
        && ContentContainer.Address.IsOfScreen(DashboardScreenAddress.Any);

      /// <summary>
      /// Content starts 40 below the lowest header label. The description is checked first because
      /// it is laid out under the title. With no labels the margin is 0.
      /// </summary>
      protected float TopMargin
      {
         get
         {
            if (descriptionLabel != null) return descriptionLabel.Bottom + 40;
            if (headerTitleLabel != null) return headerTitleLabel.Bottom + 40;
            return 0;
         }
      }

      const int SideMargin = 40;
      const int MaxWidth = 1704;
      const int HeaderWidth = 840;

      /// <summary>
      /// Centres a band of at most 1704 wide. For example, with Width 1904: 1904 − 80 = 1824, which
      /// exceeds 1704, so the result is 40 + 120/2 = 100. Dashboard screens always use 40.
      /// </summary>
      protected float LeftMargin
      {
         get
         {
            if (IsDashboardScreen) return SideMargin;
            if (Width - 2 * SideMargin > MaxWidth) return SideMargin + (Width - 2 * SideMargin - MaxWidth) / 2;
            return SideMargin;
         }
      }

      /// <summary>
      /// With Width 1904 this gives min(1824, 1704) = 1704. On the dashboard the cap is skipped and
      /// it gives 1824.
      /// </summary>
      protected float HorizontalSpace
      {
         get
         {
            if (IsDashboardScreen) return Width - 2 * SideMargin;
            return Mathf.Min(Width - 2 * SideMargin, MaxWidth);
         }
      }

      /// <summary>
      /// Header labels are trimmed to at most 840 wide. The description sits 16 below the title, or
      /// at the top if there is no title. The error overlay covers the whole view.
      /// </summary>
      protected override void LayoutChildren()
      {
         base.LayoutChildren();
         if (headerTitleLabel != null)
         {
            headerTitleLabel.TrimSize(Mathf.Min(HorizontalSpace, HeaderWidth));
            headerTitleLabel.Position = new Vector2(LeftMargin, 0);
         }
         if (descriptionLabel != null)
         {
            descriptionLabel.TrimSize(Mathf.Min(HorizontalSpace, HeaderWidth));
            descriptionLabel.Position = new Vector2(LeftMargin, headerTitleLabel != null ? headerTitleLabel.Bottom + 16 : 0);
         }
         if (errorView != null)
         {
            errorView.Position = Vector2.zero;
            errorView.Size = Size;
         }
      }
   }

   public abstract class SingleDataContainerView<TContainer>
     : DataContainerView<TContainer>, Caliburn.Micro.IHandle<ContainerUpdatedMessage>
     where TContainer : IDataContentContainer<IContentData>
   {
      protected SingleContainerLoader reloader;

      protected override void Initialize()
      {
         base.Initialize();

         // The loader is added as a component here. Each Reloaded result goes through
         // UpdateContentData to Set, so every reload repopulates the view.
         reloader = AddComponent<SingleContainerLoader>();
         reloader.Reloaded += container =>
         {
            UpdateContentData(container);
         };
      }
      
      public override void Init(IContentContainer container)
      {
         if (container == null) throw new ArgumentNullException(nameof(container));

         if (container is TContainer c)
         {
            Set(c);
         }
         else
         {
            throw new ArgumentException($"Attempting to set container of type {container.GetType()} to {GetType()}." +
              $"Container must be of type {typeof(TContainer)}.");
         }
      }

      /// <summary>
      /// Uses false as the flag, whereas the message handler below passes true.
      /// </summary>
      public override void Reload()
      {
         reloader.HandleContainerUpdateMessage(false);
      }

      /// <summary>
      /// Order matters: the container is stored first, then the loader is pointed at its address,
      /// then Populate runs. StateChanged fires last, with State, which is Ready unless a subclass
      /// overrides it.
      /// </summary>
      protected override void Set(TContainer container)
      {
         base.Set(container);

         reloader.Init(container.Address);
         Populate();
         OnStateChanged(State);
      }

      private void UpdateContentData(IContentContainer container)
      {
         if (container == null) throw new ArgumentNullException(nameof(container));

         if (container is TContainer c)
         {
            Set(c);
         }
         else
         {
            throw new ArgumentException($"{GetType()} got updated with wrong container {container.GetType()}!");
         }
      }

      /// <summary>
      /// Subclasses override this to build their content. The base version hides the error overlay
      /// and requests layout and a navigation update.
      /// </summary>
      protected virtual void Populate()
      {
         ShowErrorView(false);
         NeedsLayoutChildren = true;
         NeedsNavigationUpdate?.Invoke();
      }
      void Caliburn.Micro.IHandle<ContainerUpdatedMessage>.Handle(ContainerUpdatedMessage message)
      {
         // Only messages whose address is this container's address, or one of its sub-addresses,
         // are handled.
         var messageWasForMe = ContentContainer != null && message.Address.IsSubAddressOf(ContentContainer.Address);
         if (!messageWasForMe) return;
         var original = ContentContainer.Address;
         // The message's parameters are merged into this view's own address. If that changes the
         // parameters, the loader is re-initialised so the reload uses the new ones.
         var updatedOwnAddress = original.WithUpdatedParameters(message.Address.Parameters);
         var paramsChanged = !updatedOwnAddress.Parameters.Equals(original.Parameters);
         if (paramsChanged)
         {
            // let's change our address as well so that we use the new parameters when we reload our data
            reloader.Init(updatedOwnAddress);
         }
         if (Debug) log.Debug("Updating {what} of address {addr}. ParamsChanged={changed}", GetType().Name, paramsChanged ? updatedOwnAddress : original, paramsChanged);
         reloader.HandleContainerUpdateMessage(true);
      }
   }

   public abstract class CompositeDataContainerView<TContainer, TDataContainer> : DataContainerView<TContainer>,
     Caliburn.Micro.IHandle<ContainerUpdatedMessage>
     where TContainer : ICompositeContentContainer
     where TDataContainer : IContentContainer
   {
      /// <summary>
      /// Holds the child containers of the TDataContainer type only. It starts empty and is rebuilt
      /// after every successful load.
      /// </summary>
      protected IReadOnlyList<TDataContainer> CurrentDataContainers { get; private set; } = new List<TDataContainer>();

      private CompositeContainerDataLoader dataLoader;

      protected override void Initialize()
      {
         base.Initialize();

         // Loader callbacks arrive either synchronously from its Init or later from its Update,
         // once the loading task completes.
         dataLoader = AddComponent<CompositeContainerDataLoader>();
         dataLoader.OnLoaded += DataLoadSuccess;
         dataLoader.OnError += DataLoadFail;
      }

      /// <summary>
      /// The state comes entirely from the loader: Loading, LoadingMore, Ready, Error or Empty.
      /// </summary>
      public override DataLoadState State => dataLoader.State;

      public override bool EmptyContent => State == DataLoadState.Ready && ContentContainer.Containers.Count == 0;

      public bool CanLoadMore => ContentContainer != null && ContentContainer.CanLoadMore;

      /// <summary>
      /// Set runs before the loader's Init so that ContentContainer exists if the loader calls
      /// OnLoaded straight away. It does this when the container's children are already set;
      /// otherwise it starts an asynchronous load.
      /// </summary>
      public override void Init(IContentContainer container)
      {
         if (container == null) throw new ArgumentNullException(nameof(container));

         if (container is TContainer c)
         {
            Set(c);
            dataLoader.Init(c);
         }
         else
         {
            throw new ArgumentException($"Attempting to set container of type {container.GetType()} to {GetType()}." +
              $"Container must be of type {typeof(TContainer)}.");
         }
      }

      public override void Reload()
      {
         // Needs a prior Init because it reads ContentContainer. If the view is inactive, the
         // loader defers the reload until it is enabled again.
         dataLoader.LazyReload(ContentContainer.Address);
      }

      public virtual void LoadMore(ILoadMoreContext loadMoreContext)
      {
         // The loader also refuses, and logs an error, unless its state is Ready.
         if (CanLoadMore) dataLoader.LoadMore(loadMoreContext);
      }

      protected virtual void Populate(bool loadingMore)
      {
         NeedsLayoutChildren = true;
         NeedsNavigationUpdate?.Invoke();
      }

      /// <summary>
      /// Only an initial load replaces the container, with a type check. A load-more keeps the
      /// current container, into which the loader has already appended the new children, so
      /// CurrentDataContainers is rebuilt from the full list.
      /// </summary>
      private void DataLoadSuccess(ICompositeContentContainer container, bool loadedMore)
      {
         if (!loadedMore)
         {
            if (container == null) throw new ArgumentNullException(nameof(container));

            if (container is TContainer c)
            {
               Set(c);
            }
            else
            {
               throw new ArgumentException($"{GetType()} got updated with wrong container {container.GetType()}!");
            }
         }

         ShowErrorView(false);
         CurrentDataContainers = container.Containers.OfType<TDataContainer>().ToList();
         Populate(loadedMore);
         NeedsLayoutChildren = true;
         OnStateChanged(State);
      }

      /// <summary>
      /// At this point the loader has set its state to Error, so StateChanged reports Error.
      /// </summary>
      private void DataLoadFail()
      {
         ShowErrorView(true);
         OnStateChanged(State);
      }

      void Caliburn.Micro.IHandle<ContainerUpdatedMessage>.Handle(ContainerUpdatedMessage message)
      {
         var messageWasForMe = ContentContainer != null && message.Address.IsSubAddressOf(ContentContainer.Address);
         if (!messageWasForMe) return;
         if (Debug) log.Debug("Updating {what} of address {addr}.", GetType().Name, ContentContainer.Address);
         // The loader stores this address, so later loads and load-more calls also use the address
         // returned by WithCacheOmit.
         dataLoader.LazyReload(ContentContainer.Address.WithCacheOmit());
      }
   }
}
