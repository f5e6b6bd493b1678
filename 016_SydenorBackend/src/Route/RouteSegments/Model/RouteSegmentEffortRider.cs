/*
 * Copies a rider's identity, FTP, weight and gender from contract data, converting the contract
 * gender through BffBasicModelConverter. A null container throws ArgumentNullException, so an
 * effort without a user fails to convert.
 */
using SoldeTia.Bff.Model.Response;
using Sydenor.Backend.User;
using Sydenor.Backend.Utils;
using System;

namespace Sydenor.Backend.Route.RouteSegments.Model
{
    public class RouteSegmentEffortRider
    {
        /// <summary>
        /// Every property has a public setter, so values can change after construction.
        /// </summary>
        public string FirebaseUid { get; set; }
        public string Name { get; set; }
        public string ProfileImageUrl { get; set; }
        public double Ftp { get; set; }
        public double Weight { get; set; }
        public UserGender Gender { get; set; }

        public RouteSegmentEffortRider(RouteSegmentEffortUserContractData container)
        {
            if (container == null)
            {
                throw new ArgumentNullException(nameof(container));
            }

            FirebaseUid = container.FirebaseUid;
            Name = container.Name;
            ProfileImageUrl = container.ProfileImageUrl;
            Ftp = container.Ftp;
            Weight = container.Weight;
            Gender = BffBasicModelConverter.ToSydenorGender(container.Gender);
        }
    }
}
