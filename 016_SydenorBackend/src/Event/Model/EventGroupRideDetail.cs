/*
 * Adds group-ride data to an event detail: the ride mode and, when the contract carries virtual
 * leader data, a settings object for that leader. The object starts from the default virtual
 * leader settings, built from an optional time series, and is then overlaid with the leader's own
 * profile.
 */
using System.Collections.Generic;
using SoldeTia.Bff.Model.Response;
using Sydenor.Backend.Training.Riders.Settings;
using Sydenor.Backend.Utils;
using PeldaRia.Utils;

namespace Sydenor.Backend.Event.Model
{
    public class EventGroupRideDetail : EventDetail
    {
        public const int MagnetModeTeleportGapDefault = 60;
        public GroupRideMode Mode { get; }
        public VirtualRiderSettings VirtualLeaderSetting { get; }
        public string LeaderId { get; }

        public EventGroupRideDetail(EventGroupRideDetailContractData container, Dictionary<SydenorAttribute, List<double>> timeSeries = null) : base(container)
        {
            Mode = GroupRideMode.Magnet; // Default for Group Rides is always MagnetMode.
            // LeaderId and VirtualLeaderSetting both stay null when VirtualLeaderData is absent.
            LeaderId = container.VirtualLeaderData?.FirebaseUid;
            if (container.VirtualLeaderData != null)
            {
                // A null timeSeries is replaced by an empty dictionary before the default settings
                // are built.
                VirtualLeaderSetting =
                    VirtualRiderSettings.DefaultVirtualLeaderSettings(timeSeries ??
                                                                      new Dictionary<SydenorAttribute, List<double>>());
                // Profile values overwrite the defaults only when the leader has a non-empty
                // FirebaseUid; otherwise the default settings stand unchanged.
                if (!container.VirtualLeaderData.FirebaseUid.IsNullOrEmpty())
                {
                    VirtualLeaderSetting.Gender = container.VirtualLeaderData.Gender.ToSydenorGender();
                    VirtualLeaderSetting.Weight = container.VirtualLeaderData.Weight;
                    VirtualLeaderSetting.Ftp = container.VirtualLeaderData.Ftp;
                    VirtualLeaderSetting.AvatarUrl = container.VirtualLeaderData.AvatarUrl;
                    // FirstName is used when set; a null or empty FirstName falls back to
                    // UserName.
                    VirtualLeaderSetting.UserName = container.VirtualLeaderData.FirstName.IsNullOrEmpty()
                        ? container.VirtualLeaderData.UserName
                        : container.VirtualLeaderData.FirstName;
                    VirtualLeaderSetting.FirebaseUId = container.VirtualLeaderData.FirebaseUid;
                }
            }
        }
    }
}
