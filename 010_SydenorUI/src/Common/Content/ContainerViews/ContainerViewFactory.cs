/*
 * Maps a content container to a newly created view. The switch picks the view class from the
 * container's runtime type, and the generic helper instantiates that class under the parent's
 * transform. Two arms match closed generic types, so only those exact type arguments are
 * recognised.
 */
using System;
using Sydenor.Backend.ContentProvider.Container;
using Sydenor.UI.Common.Content.SwimLane;
using Sydenor.UI.GlobalChallenge.Content;
using PeldaRia.UI;

namespace Sydenor.UI.Common.Content.ContainerViews
{
   public static class ContainerViewFactory
   {
      public static DataContainerView CreateContainerView(IContentContainer container, UIRect parent)
      {
         // Arms are tested top to bottom. Any container type without an arm throws
         // ArgumentOutOfRangeException, naming the type and address, so a new container kind needs
         // its own arm here.
         return container switch
         {
            GridContainer => CreateContainerView<GridContainerView>(parent),
            SwimLaneContainer => CreateContainerView<SwimLaneView>(parent),
            DetailPageHeaderContainer<Sydenor.Backend.GlobalChallenge.Model.GlobalChallengeHeaderViewModel> => CreateContainerView<GlobalChallengeDetailHeaderView>(parent),
            DetailPageButtonsContainer<Sydenor.Backend.GlobalChallenge.Model.GlobalChallengeButtonsViewModel> => CreateContainerView<GlobalChallengeDetailActionButtonsView>(parent),
            Sydenor.Backend.GlobalChallenge.Content.Container.GlobalChallengeProgressContainer => CreateContainerView<GlobalChallengeDetailProgressView>(parent),
            Sydenor.Backend.GlobalChallenge.Content.Container.GlobalChallengeSpecialRewardContainer => CreateContainerView<GlobalChallengeSpecialRewardView>(parent),
            Sydenor.Backend.GlobalChallenge.Content.Container.GlobalChallengeLeaderboardContainer => CreateContainerView<GlobalChallengeLeaderboardView>(parent),
            _ => throw new ArgumentOutOfRangeException(nameof(container),
              $"DataContainerView for container type '{container.GetType().Name}' is not implemented." +
              $" [Address: {container.Address}]")
         };
      }

      /// <summary>
      /// The generic constraint keeps every created view a DataContainerView, matching the return
      /// type above.
      /// </summary>
      private static V CreateContainerView<V>(UIRect parent) where V : DataContainerView
      { 
         return UIRect.Create<V>(parent.transform);
      }
   }
}
