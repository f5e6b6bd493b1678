/*
 * Extension methods that map enums from the BFF response model onto the app's own Event model
 * enums. The type and status mappings are one-to-one. They throw ArgumentOutOfRangeException for
 * any member without a case, so a new BFF member needs a new case here. The connection-limitation
 * mapping combines flags, and its result can be replaced by a development setting.
 */
using System;
using EventConnectionLimitationStatus = SoldeTia.Bff.Model.Response.EventConnectionLimitationStatus;
using Sydenor.Backend.Event.Model;
using Sydenor.Backend.Settings;
using MPCommon.Messages;

namespace Sydenor.Backend.Event.Api
{
    public static class EventsConverter
    {
        public static EventType ToEventType(this SoldeTia.Bff.Model.Response.EventType type)
        {
            switch (type)
            {
                case SoldeTia.Bff.Model.Response.EventType.Race: 
                    return EventType.Race;
                case SoldeTia.Bff.Model.Response.EventType.GroupRide:
                    return EventType.GroupRide;
                default:
                    throw new System.ArgumentOutOfRangeException(nameof(type));
            }
        }
        
        public static EventStatus ToEventStatus(this SoldeTia.Bff.Model.Response.EventStatus status)
        {
            switch (status)
            {
                case SoldeTia.Bff.Model.Response.EventStatus.Upcoming: 
                    return EventStatus.Upcoming;
                case SoldeTia.Bff.Model.Response.EventStatus.WarmUp:
                    return EventStatus.WarmUp;
                case SoldeTia.Bff.Model.Response.EventStatus.Active:
                    return EventStatus.Active;
                case SoldeTia.Bff.Model.Response.EventStatus.Finished:
                    return EventStatus.Finished;
                default:
                    throw new System.ArgumentOutOfRangeException(nameof(status));
            }
        }
        
        public static ConnectionLimitationStatus ToConnectionLimitation(
            this EventConnectionLimitationStatus connectionLimitation)
        {
            // ConnectionLimitationStatus is used as a set of flags. For example,
            // OutgoingIncomingLimit becomes OutgoingLimitation | IncomingLimitation, while
            // OutgoingLimit sets only the outgoing flag.
            var retVal = connectionLimitation switch
            {
                EventConnectionLimitationStatus.NoLimit => ConnectionLimitationStatus.NoLimitation,
                EventConnectionLimitationStatus.OutgoingLimit => ConnectionLimitationStatus.OutgoingLimitation,
                EventConnectionLimitationStatus.OutgoingIncomingLimit => ConnectionLimitationStatus.OutgoingLimitation | ConnectionLimitationStatus.IncomingLimitation,
                _ => throw new ArgumentOutOfRangeException(nameof(connectionLimitation), connectionLimitation,
                    $"Unsupported connection limitation: {connectionLimitation}")
            };
            
            // When the development value is set, it replaces the mapped result for every supported
            // input. Because this check runs after the switch, an unsupported input still throws
            // even with the override set.
            if(AppConfig.Development.FakeMultiplayerConnectionLimitation.HasValue)
            {
                retVal = AppConfig.Development.FakeMultiplayerConnectionLimitation.Value;
            }
            
            return retVal;
        }
    }
}
