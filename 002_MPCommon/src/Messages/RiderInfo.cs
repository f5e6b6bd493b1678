/*
 * Carries one rider's profile and writes it field by field to a LiteNetLib writer; Deserialize
 * reads the same fields back in the same order, so adding or moving a field means changing both
 * methods together. The version is passed on to the colour and avatar parts.
 */
using LiteNetLib.Utils;

namespace MPCommon.Messages
{
    /// <summary>
    /// One rider's profile as peers see it.
    /// </summary>
    public class RiderInfo : IMPNetSerializable
    {
        public int PeerId { get; set; }
        public string FirebaseUid { get; set; }
        public string Username { get; set; }
        public string Firstname { get; set; }
        public string Lastname { get; set; }
        public RiderGender Gender { get; set; }
        public MPColor Color { get; set; }
        public float Weight { get; set; }
        public float Ftp { get; set; }
        public string AvatarUrl { get; set; }
        public string CountryCode { get; set; }
        public string Team { get; set; }

        /// <summary>
        /// 0xFF means no career level.
        /// </summary>
        public byte CareerLevelIndex { get; set; }

        public RiderAvatarInfo AvatarInfo { get; set; }

        /// <summary>
        /// Reality level in percent.
        /// </summary>
        public byte RealityLevel { get; set; }

        public TrainerType TrainerType { get; set; }
        public MpRideMode RideMode { get; set; }
        public MpBanReason BanReason { get; set; }

        /// <summary>
        /// Tests only the Banned bit; other bits of BanReason do not count.
        /// </summary>
        public bool IsBanned => (BanReason & MpBanReason.Banned) != 0;

        /// <summary>
        /// Order here is the wire format and must match Deserialize. A null AvatarInfo is written
        /// as a default RiderAvatarInfo, and each enum is narrowed to one byte.
        /// </summary>
        public void Serialize(NetDataWriter w, uint version)
        {
            w.Put(PeerId);
            w.Put(FirebaseUid);
            w.Put(Username);
            w.Put(Firstname);
            w.Put(Lastname);
            w.Put((byte)Gender);
            Color.Serialize(w, version);
            w.Put(Weight);
            w.Put(Ftp);
            w.Put(AvatarUrl);
            w.Put(CountryCode);
            w.Put(Team);
            w.Put(CareerLevelIndex);
            (AvatarInfo ?? new RiderAvatarInfo()).Serialize(w, version);
            w.Put(RealityLevel);
            w.Put((byte)TrainerType);
            w.Put((byte)RideMode);
            w.Put((byte)BanReason);
        }

        public void Deserialize(NetDataReader r, uint version)
        {
            PeerId = r.GetInt();
            FirebaseUid = r.GetString();
            Username = r.GetString();
            Firstname = r.GetString();
            Lastname = r.GetString();
            Gender = (RiderGender)r.GetByte();
            Color = new MPColor(r, version);
            Weight = r.GetFloat();
            Ftp = r.GetFloat();
            AvatarUrl = r.GetString();
            CountryCode = r.GetString();
            Team = r.GetString();
            CareerLevelIndex = r.GetByte();
            // Always a fresh object, so an earlier AvatarInfo is never reused or merged.
            AvatarInfo = new RiderAvatarInfo();
            AvatarInfo.Deserialize(r, version);
            RealityLevel = r.GetByte();
            TrainerType = (TrainerType)r.GetByte();
            RideMode = (MpRideMode)r.GetByte();
            BanReason = (MpBanReason)r.GetByte();
        }
    }
}
