/*
 * Builds and reuses tile views for TileContainerView slots. Finished tiles are kept in per-type
 * linked lists under a hidden pool object, and tiles are taken from those lists before new ones
 * are created. A request for a container first cancels that container's queued work and swaps in a
 * placeholder, then queues a typed load request chosen by the data's type. Update handles at most
 * one queued request each frame, building or reusing the tile, filling it with data and swapping
 * it into the container. The tile it replaces goes back into the pool. The static Instance is set
 * in Awake, so containers depend on this component having woken first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Caliburn.Micro;
using Sydenor.UI.Common.Tiles;
using Sydenor.UI.Workout.Tiles;
using Sydenor.UI.GlobalChallenge.Tiles;
using PeldaRia.UI;
using PeldaRia.Utils;
using Sydenor.Backend.Common.Cancellation;
using Sydenor.Backend.ContentProvider.Container;
using Sydenor.Backend.ContentProvider.LoadMore;
using Sydenor.Backend.Content.Container;
using Sydenor.Backend.GlobalChallenge.Content.Container;
using Sydenor.Backend.User;
using Sydenor.Backend.Friend.Content.Container;
using Sydenor.Backend.Achievement.Content.Container;
using Sydenor.Backend.NewContent.Content.Container;
using Sydenor.UI.Achievement.Tiles;
using Sydenor.UI.Friend.Tiles;
using Sydenor.UI.NewContent.Tiles;
using PeldaRia.Utils.Units;
using UnityEngine;

namespace Sydenor.UI.Common.Content.SwimLane
{
    /// <summary>
    /// Factory that recycles tile views through per-type pools instead of creating new ones,
    /// loading at most one requested tile per frame.
    /// </summary>
    public class TileRecyclingFactory : MonoBehaviour
    {
        public static TileRecyclingFactory Instance { get; private set; }

        private Transform poolTransform;
        
        /// <summary>
        /// Keyed by the tile's short type name, so every tile view class has its own free list.
        /// </summary>
        private Dictionary<String, LinkedList<BaseTileView>> typePool;

        /// <summary>
        /// Pending tile builds, handled first in, first out, at most one per frame.
        /// </summary>
        private Queue<ITileLoadRequest> requests;
        
        private ICancellationManager cancellationManager;

        private void Awake()
        {
            Instance = this;
            
            typePool = new Dictionary<String, LinkedList<BaseTileView>>();
            requests = new Queue<ITileLoadRequest>();

            poolTransform = new GameObject("tilePool").transform;
            poolTransform.parent = transform;
            // The pool object is inactive, so pooled tiles stay hidden even though they are kept
            // active themselves.
            poolTransform.gameObject.SetActive(false);
            
           cancellationManager = IoC.Get<ICancellationManager>();
        }

        private void Update()
        {
            CheckRequests();
        }

        private void CheckRequests()
        {
            if (!requests.TryDequeue(out var loadRequest))
            {
                return;
            }

            // If the current user operation has been cancelled, the dequeued request and every
            // other queued request are dropped without building anything.
            if (cancellationManager.GetUserOperationToken().IsCancellationRequested)
            {
                requests.Clear();
                return;
            }
            
            var newView = loadRequest.Run(this);
            
            // The tile this replaces, usually the placeholder, goes back to the pool.
            SwapTile(loadRequest.Container, newView);
        }

        private void SwapTile(TileContainerView container, BaseTileView tile)
        {
            InsertIntoPool(container.SwapTile(tile));
        }

        private void AbortAllActionsForContainer(TileContainerView container)
        {
            // Rebuilds the queue without this container's requests, so a later request replaces an
            // earlier one and no stale tile arrives out of order.
            requests = new Queue<ITileLoadRequest>(requests.Where(x => x.Container != container));
        }
        
        private void InsertIntoPool(BaseTileView tile)
        {
            if (tile == null) 
                return;
            
            var type = tile.GetType().Name;

            if (!typePool.TryGetValue(type, out var pool))
            {
                pool = new LinkedList<BaseTileView>();
                typePool.Add(type, pool);
            }

            // Reparenting under the inactive pool hides the tile. It is left active with all
            // behaviours enabled, so it works as soon as it is moved out of the pool.
            tile.Parent = poolTransform;
            pool.AddLast(tile);
            tile.Active = true;
            tile.GetComponents<Behaviour>().ForEach(x => x.enabled = true);
            // Also moved far away, at 10001 on both axes.
            tile.Position = new Vector2(10001, 10001);
            
            tile.ClearBackgroundImage();
        }

        private Boolean TryGetTileFromPool<TTileView>(ITileContainer data, out BaseTileView tile)
        {
            // The data argument plays no part in the lookup: any free tile of the requested type
            // is reused.
            typePool.TryGetValue(typeof(TTileView).Name, out var pool);

            if (pool == null || pool.Count == 0)
            {
                tile = default;
                return false;
            }

            tile = pool.First.Value;
            pool.RemoveFirst();
            return true;
        }

        private BaseTileView GetTile<TTileView>(ITileContainer data) where TTileView : BaseTileView
        {
            if (TryGetTileFromPool<TTileView>(data, out var tile))
            {
                return tile;
            }
            
            // New tiles are created under the pool object and keep that parent until SwapTile
            // moves them into a container.
            return UIRect.Create<TTileView>(poolTransform, typeof(TTileView).Name);
        }

        private BaseTileView UpdateTileInternal<TContainer, TTileView>(TileContainerView container, ITileContainer data)
            where TContainer : ITileContainer
            where TTileView : BaseTileView
        {
            var tile = GetTile<TTileView>(data);

            if (tile is ISettableTile<TContainer> settable)
            {
                // Without a user profile, the unit system falls back to the default value of its
                // type.
                var user = IoC.Get<IUserProfileManager>()?.GetUser();
                var unitSystem = user?.UnitSystem;
                // Tiles that do not implement ISettableTile for this container type are returned
                // without being filled with data.
                settable.Set((TContainer)data, unitSystem.GetValueOrDefault());
            }
            
            return tile;
        }

        public void RequestTileUpdate(TileContainerView container, ITileContainer data)
        {
            AbortAllActionsForContainer(container);
            // The container shows a placeholder while its request waits in the queue. This happens
            // before the null check, so null data leaves the placeholder in place.
            SwapForPlaceholder(container);
            
            if (data == null)
            {
                return;
            }
            
            // Friend containers map to two different view types depending on Online, so online and
            // offline friend tiles use separate pools.
            ITileLoadRequest request = data switch
            {
                ShowMoreTileContainer => new TileLoadRequest<ShowMoreTileContainer, MoreTileView>(container, data),
                PromoTileContainer => new TileLoadRequest<PromoTileContainer, PromoTileView>(container, data),
                CustomTileContainer => new TileLoadRequest<CustomTileContainer, CustomTileView>(container, data),
                GlobalChallengeTileContainer => new TileLoadRequest<GlobalChallengeTileContainer, GlobalChallengeTileView>(container, data),
                GlobalChallengeStageTileContainer => new TileLoadRequest<GlobalChallengeStageTileContainer, GlobalChallengeStageTileView>(container, data),
                FriendTileContainer friendTile when friendTile.Online => 
                    new TileLoadRequest<FriendTileContainer, OnlineFriendTileView>(container, data),
                FriendTileContainer friendTile when !friendTile.Online =>
                    new TileLoadRequest<FriendTileContainer, OfflineFriendTileView>(container, data),
                AchievementRewardTileContainer achievementTile =>
                    new TileLoadRequest<AchievementRewardTileContainer, AchievementRewardTileView>(container, data),
                NewContentGarageItemTileContainer newContentTile =>
                    new TileLoadRequest<NewContentGarageItemTileContainer, GarageItemTileView>(container, data),
                _ => null
            };

            if (request == null)
            {
                // Unsupported container types throw after the container has already been swapped
                // to a placeholder.
                throw new ArgumentOutOfRangeException(nameof(data), "Tile factory wasn't able to provide tile");
            }
            
            requests.Enqueue(request);
        }
        
        public void RequestInitWithPlaceholder(TileContainerView container)
        {
            var tile = GetTile<PlaceholderTileView>(null);
            
            SwapTile(container, tile);
        }

        public void OnContainerDestroy(TileContainerView container, BaseTileView tileToRecycle)
        {
            AbortAllActionsForContainer(container);
            InsertIntoPool(tileToRecycle);
        }
        
        public void OnContainerDisable(TileContainerView container, BaseTileView tileToRecycle)
        {
            AbortAllActionsForContainer(container);
            // Pooling waits a frame, because a container that is turned off and on again in the
            // same frame should keep its tile.
            StartCoroutine(TryToRecycle(container, tileToRecycle));
        }

        private IEnumerator TryToRecycle(TileContainerView container, BaseTileView tileToRecycle)
        {
            yield return new WaitForEndOfFrame();

            // A container that was destroyed, or that became active again, keeps the tile, so it
            // is not pooled twice or taken from a container that is visible.
            if (container.IsDestroyed() || container.ActiveInHierarchy)
            {
                yield break;
            }
            
            OnContainerDestroy(container, tileToRecycle);
        }

        private void SwapForPlaceholder(TileContainerView container)
        {
            // A container that is already showing a placeholder keeps it, so placeholders are not
            // swapped for other placeholders.
            if (container.GetCurrentTile() != null && container.GetCurrentTile().GetType().Name != typeof(PlaceholderTileView).Name)
            {
                InsertIntoPool(container.SwapTile(GetTile<PlaceholderTileView>(null)));
            }
        }
        
        /// <summary>
        /// Stores the container and data type and the view type so the work can run later inside
        /// Update, through UpdateTileInternal.
        /// </summary>
        private class TileLoadRequest<TContainer, TTileView> : ITileLoadRequest 
            where TContainer : ITileContainer
            where TTileView : BaseTileView
        {
            public TileLoadRequest(TileContainerView container, ITileContainer data)
            {
                Container = container;
                Data = data;
            }
            
            public TileContainerView Container { get; set; }
            public ITileContainer Data { get; set; }
            
            public BaseTileView Run(TileRecyclingFactory factory)
            {
                return factory.UpdateTileInternal<TContainer, TTileView>(Container, Data);
            }
        }
        
        private interface ITileLoadRequest
        {
            public TileContainerView Container { get; }

            public BaseTileView Run(TileRecyclingFactory factory);
        }
    }
}
