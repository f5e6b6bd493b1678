/*
 * Base view for content containers. On Awake it resolves the event aggregator and subscribes
 * itself on the UI thread, so subclasses that implement message handlers receive messages. It
 * finds the nearest enclosing content page by walking up the parent rects. It also provides empty
 * navigation hooks whose border box, by default, is built from four edge rects that all point at
 * the view's own rect.
 */
using Caliburn.Micro;
using Sydenor.UI.Common.Content.Layouts;
using Sydenor.UI.Common.Navigation;
using static Sydenor.UI.Common.Navigation.Node;
using PeldaRia.UI;
using UnityEngine;
using IEventAggregator = Caliburn.Micro.IEventAggregator;

namespace Sydenor.UI.Common.Content.ContainerViews
{
   public abstract class ContainerView : UIView
   {
      private IEventAggregator messenger;

      protected bool Debug => log.IsDebugEnabled && Backend.Settings.AppConfig.DebugLog.DebugContentProviders;

      public System.Action NeedsNavigationUpdate;

      protected override void Awake()
      {
         base.Awake();
         messenger = IoC.Get<IEventAggregator>();
        
         // The subscription must run after the aggregator lookup above; the data container views
         // depend on it to receive ContainerUpdatedMessage.
         messenger.SubscribeBeginOnUIThread(this);
      }
      
      protected IContentView GetParentContentPage()
      {
         for (var p = ParentRect; p != null; p = p.ParentRect)
         {
            if (p is IContentView contentView) return contentView;
         }
         return null;
      }
      
      // Turn on, if the container has any children that are inside the content page and are of type DataContainerView<>
      public virtual bool HasNodes() => false;
      
      /// <summary>
      /// The box order is top, right, bottom, left, taken from the overridable edge properties
      /// below.
      /// </summary>
      public virtual NavBox GetBorderNodes(UINavigation navigation) => new NavBox(NavEdgeTop, NavEdgeRight, NavEdgeBottom, NavEdgeLeft);
     
      public virtual void Navigation(UINavigation navigation, NavBox surroundings)
      {
         // By default, don't do anything.
      }
      
      protected virtual RectTransform NavEdgeLeft => RectTransform;
      protected virtual RectTransform NavEdgeRight => RectTransform;
      protected virtual RectTransform NavEdgeTop => RectTransform;
      protected virtual RectTransform NavEdgeBottom => RectTransform;
   }
}
