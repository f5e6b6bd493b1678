/*
 * Turns incoming SignalR messages into event-aggregator messages and keeps track of the server
 * groups this client has joined. RegisterIncomingMessages binds five message names, and each
 * payload is converted and published on a background thread, with failures logged per message.
 * Joined groups live in groupIds. Whenever the connection leaves Connected or a pause disconnect
 * starts, they move into pendingGroupIds, and after a reconnect they are joined again one at a
 * time. JoinGroup and LeaveGroup send to the server first and update the sets only after the send
 * completes.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Caliburn.Micro;
using JetBrains.Annotations;
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.ContentProvider.Messages;
using Sydenor.Backend.FeatureFlags.Messages;
using Sydenor.Backend.Network.SignalR.Hubs.ServerEvent.Messages;
using Sydenor.Backend.Network.SignalR.Hubs.ServerEvent.Messages.ContentUpdated;
using Sydenor.Backend.Network.SignalR.Hubs.ServerEvent.Messages.EntityUpdate;
using Sydenor.Backend.Network.SignalR.Hubs.ServerEvent.Messages.FeatureFlagChanged;
using Sydenor.Backend.Network.SignalR.Hubs.ServerEvent.Messages.FriendStatusUpdated;
using Sydenor.Backend.Network.SignalR.Hubs.ServerEvent.Messages.MessagingPlatformUpdated;
using Sydenor.Backend.Network.SignalR.Hubs.ServerEvent.Models;
using Sydenor.PeldaRia.ThirdParty.SystemTextJson;
using PeldaRia.Utils.Threading;

namespace Sydenor.Backend.Network.SignalR.Hubs.ServerEvent
{
    [UsedImplicitly]
    public class ServerEventHub : BaseSignalRHub
    {
        /// <summary>
        /// Groups joined on the current connection; JoinGroup adds a group only after its server
        /// send has completed.
        /// </summary>
        private readonly HashSet<string> groupIds = new();

        /// <summary>
        /// Groups to rejoin after the next reconnect; null until a group is saved, and set back to
        /// null when a rejoin starts.
        /// </summary>
        private HashSet<string> pendingGroupIds;

        public ServerEventHub(ISignalRProvider signalRProvider, IEventAggregator messenger)
            : base(signalRProvider, messenger)
        {
        }

        /// <summary>
        /// Called by the base class after each successful connect. Every handler logs the raw
        /// payload when Debug is on and catches its own exceptions, so a bad payload is logged with
        /// its JSON and not rethrown into the provider callback.
        /// </summary>
        protected override void RegisterIncomingMessages()
        {
            SignalRProvider.On<EntityUpdateMessageData>("EntityUpdate", data =>
            {
                if (Debug)
                {
                    Log.Debug(EnhanceLog("Incoming message, Name:{Name}, Data:{Data}"), "EntityUpdate", data.ToJSON());
                }

                try
                {
                    // Null means a recognised name that is not forwarded; an unknown name throws
                    // and lands in the catch below.
                    var message = ServerEventMessageFactory.CreateMessage(data);
                    if (message != null)
                    {
                        messenger?.PublishOnBackgroundThread(message);
                    }
                }
                catch (System.Exception e)
                {
                    Log.Warn(e, EnhanceLog("Unable to process incoming message, Name:{Name}, Data:{Data}"), "EntityUpdate", data.ToJSON());
                }
            });

            SignalRProvider.On<FriendStatusUpdatedMessageData>("FriendStatusUpdated", data =>
            {
                if (Debug)
                {
                    Log.Debug(EnhanceLog("Incoming message, Name:{Name}, Data:{Data}"), "FriendStatusUpdated", data.ToJSON());
                }

                try
                {
                    var message = ServerEventMessageFactory.CreateMessage(data);
                    if (message != null)
                    {
                        messenger?.PublishOnBackgroundThread(message);
                    }
                }
                catch (System.Exception e)
                {
                    Log.Warn(e, EnhanceLog("Unable to process incoming message, Name:{Name}, Data:{Data}"), "FriendStatusUpdated", data.ToJSON());
                }
            });

            SignalRProvider.On<MessagingPlatformUpdatedMessageData>("MessagingPlatformUpdated", data =>
            {
                if (Debug)
                {
                    Log.Debug(EnhanceLog("Incoming message, Name:{Name}, Data:{Data}"), "MessagingPlatformUpdated", data.ToJSON());
                }

                try
                {
                    var message = ServerEventMessageFactory.CreateMessage(data);
                    if (message != null)
                    {
                        messenger?.PublishOnBackgroundThread(message);
                    }
                }
                catch (System.Exception e)
                {
                    Log.Warn(e, EnhanceLog("Unable to process incoming message, Name:{Name}, Data:{Data}"), "MessagingPlatformUpdated", data.ToJSON());
                }
            });

            SignalRProvider.On<ContentUpdatedMessageData>("ContentUpdated", data =>
            {
                if (Debug)
                {
                    Log.Debug(EnhanceLog("Incoming message, Name:{Name}, Data:{Data}"), "ContentUpdated", data.ToJSON());
                }

                try
                {
                    // Publishes one ContainerUpdatedMessage per address, each built with
                    // WithCacheOmit(true). If resolving one address throws, the earlier ones are
                    // already published and the later ones are skipped.
                    foreach (var remoteAddress in data.Addresses)
                    {
                        var container = RemoteToClientAddressResolver.Resolve(remoteAddress);
                        messenger?.PublishOnBackgroundThread(new ContainerUpdatedMessage(container.WithCacheOmit(true)));
                    }
                }
                catch (System.Exception e)
                {
                    Log.Warn(e, EnhanceLog("Unable to process incoming message, Name:{Name}, Data:{Data}"), "ContentUpdated", data.ToJSON());
                }
            });

            SignalRProvider.On<FeatureFlagChangedMessageData>("FeatureFlagChanged", data =>
            {
                if (Debug)
                {
                    Log.Debug(EnhanceLog("Incoming message, Name:{Name}, Data:{Data}"), "FeatureFlagChanged", data.ToJSON());
                }

                try
                {
                    Log.Info(EnhanceLog("Feature flag changed received, FlagKey:{FlagKey}"), data.FlagKey);

                    // Only the flag key is forwarded to subscribers.
                    messenger?.PublishOnBackgroundThread(new FeatureFlagUpdateReceivedMessage(data.FlagKey));
                }
                catch (System.Exception e)
                {
                    Log.Warn(e, EnhanceLog("Unable to process incoming message, Name:{Name}, Data:{Data}"), "FeatureFlagChanged", data.ToJSON());
                }
            });
        }

        /// <summary>
        /// Publishes the state first, then moves the joined groups to pending whenever the new
        /// state is not Connected.
        /// </summary>
        protected override void OnHubConnectionStateChanged()
        {
            messenger.PublishOnBackgroundThread(new ServerEventHubStateChangedMessage(HubConnectionState));

            // Any state other than Connected, including a connecting state, moves the groups to
            // pending, added to any earlier pending set so groups not yet rejoined stay in it.
            if (!HubConnected && groupIds.Count > 0)
            {
                pendingGroupIds ??= new HashSet<string>();
                pendingGroupIds.UnionWith(groupIds);
                groupIds.Clear();
                Log.Info(EnhanceLog($"Disconnected, saving {pendingGroupIds.Count} pending group(s) for rejoin"));
            }
        }

        /// <summary>
        /// The base calls this after a successful ReconnectAsync or scheduled reconnect. The rejoin
        /// runs as a task that is not awaited, so the caller carries on while the joins are in
        /// flight.
        /// </summary>
        protected override void OnSignalRReconnected()
        {
            if (pendingGroupIds is { Count: > 0 })
            {
                Log.Info(EnhanceLog($"Reconnected, attempting to rejoin {pendingGroupIds.Count} group(s)"));
                RejoinPendingGroupsAsync().AsyncCall();
            }
        }

        /// <summary>
        /// Runs just before a pause disconnect and saves the groups while they are still tracked,
        /// so the state change that follows finds groupIds empty and adds nothing twice.
        /// </summary>
        protected override void OnSignalRDisconnectAttempt()
        {
            if (groupIds.Count > 0)
            {
                pendingGroupIds ??= new HashSet<string>();
                pendingGroupIds.UnionWith(groupIds);
                groupIds.Clear();
                Log.Info(EnhanceLog($"Disconnect attempt, saving {pendingGroupIds.Count} pending group(s) for rejoin"));
            }
        }

        /// <summary>
        /// Takes the pending set and clears the field before joining, so groups saved during the
        /// rejoin go into a fresh set. Joins run one at a time in set order. On the first failure,
        /// the failed group and all untried ones return to pending and the loop stops. Example:
        /// pending {a, b, c}; a joins, then b throws, so {b, c} is pending again and a is in
        /// groupIds.
        /// </summary>
        private async Task RejoinPendingGroupsAsync()
        {
            var immutableGroupIds = pendingGroupIds;
            pendingGroupIds = null;
            // Shrinks as joins succeed, so at a failure it holds exactly the failed group and the
            // untried ones.
            var remaining = new HashSet<string>(immutableGroupIds);

            foreach (var groupId in immutableGroupIds)
            {
                try
                {
                    await JoinGroup(groupId);
                    remaining.Remove(groupId);
                }
                catch (System.Exception e)
                {
                    Log.Warn(e, EnhanceLog($"Rejoin failed, keeping {remaining.Count} group(s) pending"));
                    pendingGroupIds ??= new HashSet<string>();
                    pendingGroupIds.UnionWith(remaining);
                    return;
                }
            }
        }

        /// <summary>
        /// Null or empty ids are ignored with a warning. A throwing SendAsync propagates to the
        /// caller and leaves the group untracked. Joining an id twice sends again, but the set
        /// keeps a single entry.
        /// </summary>
        public async Task JoinGroup(string groupId)
        {
            if (string.IsNullOrEmpty(groupId))
            {
                Log.Warn(EnhanceLog($"groupId is null or empty"));
                return;
            }

            await SignalRProvider.SendAsync("JoinGroup", groupId);
            groupIds.Add(groupId);

            messenger?.PublishOnBackgroundThread(new ServerEventGroupJoinedMessage(groupId));
            Log.Info(EnhanceLog("Joined group: " + groupId));
        }

        /// <summary>
        /// Removes the group from the pending set too, so a group left while disconnected is not
        /// rejoined after a reconnect. If SendAsync throws, both sets are left unchanged.
        /// </summary>
        public async Task LeaveGroup(string groupId)
        {
            if (string.IsNullOrEmpty(groupId))
            {
                Log.Warn(EnhanceLog($"groupId is null or empty"));
                return;
            }

            await SignalRProvider.SendAsync("LeaveGroup", groupId);
            groupIds.Remove(groupId);
            pendingGroupIds?.Remove(groupId);

            messenger?.PublishOnBackgroundThread(new ServerEventGroupLeftMessage(groupId));
            Log.Info(EnhanceLog("Left group: " + groupId));
        }
    }
}
