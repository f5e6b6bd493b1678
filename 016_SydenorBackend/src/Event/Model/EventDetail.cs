/*
 * Extends the event summary with the fields a detail screen needs, copied from
 * EventDetailContractData after the base constructor has filled the shared ones. Two computed
 * properties derive values from the base Laps and Id.
 */
using System;

using SoldeTia.Bff.Model.Response;

using Sydenor.Backend.Event.Api;
using Sydenor.Backend.Training.Riders;
using Sydenor.Backend.Training.Riders.Settings;
using Sydenor.Backend.Event.Search.Model;
using MPCommon.Messages;
using PeldaRia.Utils;
using Sydenor.Backend.Utils;
namespace Sydenor.Backend.Event.Model
{
    public class EventDetail : EventOverview
    {
        public int LateStart { get; }
        public CreatedByContractData CreatedBy { get; }
        public int? ForcePresetMaleId { get; }
        public int? ForcePresetFemaleId { get; }
        public bool IsEnterable { get; }
        public bool IsWatchable { get; }
        public ConnectionLimitationStatus MultiplayerLimitation { get; }
        public string Description { get; set; }
        public bool IsRegistrable { get; }

        public EventDetail(EventDetailContractData container) : base(container)
        {
            LateStart = container.LateStart;
            CreatedBy = container.CreatedBy;
            ForcePresetMaleId = container.ForcePresetMaleId;
            ForcePresetFemaleId = container.ForcePresetFemaleId;
            IsEnterable = container.IsEnterable;
            IsWatchable = container.IsWatchable;
            // The contract's connection status is converted by the ToConnectionLimitation
            // extension, not copied.
            MultiplayerLimitation = container.ConnectionLimitationStatus.ToConnectionLimitation();
            Description = container.Description;
            IsRegistrable = container.IsRegistrable;
        }

        /// <summary>
        /// True only for two or more laps, so 1 or 0 laps both give false.
        /// </summary>
        public bool IsMultiLap => Laps > 1;

        /// <summary>
        /// Guid.Parse runs on every read and throws if Id is null or not in a GUID format.
        /// </summary>
        public Guid EventSessionGuid => Guid.Parse(Id);
    }
}
