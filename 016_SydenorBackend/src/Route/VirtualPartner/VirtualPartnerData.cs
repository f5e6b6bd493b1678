/*
 * Holds a virtual partner summary, filled from a contract response or through setters, and equates
 * summaries by ActivityId alone. VirtualPartnerRiderDefinition merges such a summary with activity
 * data into a rider definition that carries power, weight, time series and avatar parts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SoldeTia.Bff.Model.Response;
using Sydenor.Backend.Avatar;
using Sydenor.Backend.Avatar.Model;
using Sydenor.Backend.Training.Riders.VirtualPartner;
using Sydenor.Backend.User;

namespace Sydenor.Backend.Route.VirtualPartner
{
    public class VirtualPartnerData : IEquatable<VirtualPartnerData>
    {
        public string ActivityId { get; set; }
        public string UserName { get; set; }
        public UserGender UserGender { get; set; }
        public string UserAvatarUrl { get; set; }
        public TimeSpan Duration { get; set; }
        public float AveragePowerPerKg { get; set; }
        public VirtualRiderType Type { get; set; }
        public string FirebaseUid { get; set; }
        public bool? IsFriend { get; set; }

        /// <summary>
        /// A null container returns early and leaves every property at its default, including Type,
        /// which keeps its enum default instead of the passed type. UserGender is never set here.
        /// Duration arrives in seconds, and AvgWkg is narrowed to float.
        /// </summary>
        public VirtualPartnerData(VirtualPartnerContractData container, VirtualRiderType type = VirtualRiderType.AnotherPerson)
        {
            if (container == null)
                return;
            ActivityId = container.ActivityId;
            UserName = container.Username;
            UserAvatarUrl = container.ProfileImageUrl;
            Duration = TimeSpan.FromSeconds(container.Duration);
            AveragePowerPerKg = (float)container.AvgWkg;
            FirebaseUid = container.FirebaseUID;
            IsFriend = container.IsFriend;
            Type = type;
        }
        
        public VirtualPartnerData()
        {
        }

        /// <summary>
        /// Hash and equality both use only ActivityId, so collections built on
        /// EqualityComparer&lt;VirtualPartnerData&gt;.Default, such as HashSet or Distinct, treat
        /// two entries for the same activity as one. Two entries with a null ActivityId are also
        /// equal.
        /// </summary>
        public override int GetHashCode()
        {
            return ActivityId?.GetHashCode() ?? 0;
        }

        public bool Equals(VirtualPartnerData other)
        {
            if (other == null)
            {
                return false;
            }

            return ReferenceEquals(this, other) || string.Equals(ActivityId, other.ActivityId);
        }
    }

    public class VirtualPartnerRiderDefinition
    {
        public double Ftp { get; }
        public double Weight { get; }
        public VirtualRiderType RiderType { get; }
        public UserGender Gender { get; }
        public string AvatarUrl { get; }
        public string UserName { get; }
        public string FirebaseUid { get; }
        public UserAvatarSetup AvatarSetup { get; }
        public Dictionary<SydenorAttribute, List<double>> TimeSeries { get; }

        /// <summary>
        /// Profile fields come from vpData; FTP, weight, time series and avatar parts come from
        /// activityData. Both arguments are dereferenced without checks, and missing AvatarParts
        /// yields an empty part list rather than null.
        /// </summary>
        public VirtualPartnerRiderDefinition(VirtualPartnerData vpData, VirtualPartnerActivityContractData activityData)
        {
            RiderType = vpData.Type;
            UserName = vpData.UserName;
            Gender = vpData.UserGender;
            AvatarUrl = vpData.UserAvatarUrl;
            FirebaseUid = vpData.FirebaseUid;
            TimeSeries = VirtualPartnerManager.ConvertToSydenorAttributeDictionary(activityData.Timeseries);
            Ftp = activityData.Ftp;
            Weight = activityData.Weight;
            AvatarSetup = new UserAvatarSetup
            {
                Parts = activityData.AvatarParts?.Select(p=>p.ToAvatarPart())?.ToList() ?? new List<AvatarPart>()
            };
        }
    }
}
