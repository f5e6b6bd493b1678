/*
 * Implements IRouteRider with fixed values, so a rider list can be filled without live riders. The
 * constructor picks name, gender, level and power from parallel tables by index, derives FTP and
 * weight from gender, and every other member returns a constant or an unset default. The update
 * and route methods do nothing, so no value changes after construction.
 */
using PeldaRia.GeoMaths;
using Sydenor.Backend.Avatar.Model;
using Sydenor.Backend.Training.Customization;
using Sydenor.Backend.Training.Physics;
using Sydenor.Backend.Training.Riders;
using Sydenor.Backend.Training.Route;
using Sydenor.Backend.User;
using UnityEngine;
using SydenorAttribute = Sydenor.Backend.SydenorAttribute;

namespace Sydenor.UI.UIToolkit.Training.NearbyRiders
{
    public class NearbyRidersListMockRider : IRouteRider
    {
        /// <summary>
        /// Parallel tables of nine entries each; one index picks the matching entry from every
        /// table.
        /// </summary>
        private static string [] usernames = new [] { "Frank", "Jane", "Peter", "Tony", "David", "Antonio", "Nicolas", "Hans", "Noah"};
        private static UserGender[] genders = new [] { UserGender.Male, UserGender.Female, UserGender.Male, UserGender.Male, UserGender.Male, UserGender.Male, UserGender.Male, UserGender.Male, UserGender.Male };
        private static int[] levels = new [] { 9, 6, 31, 12, 61, 5, 8, 6, 12 };
        private static double[] powers = new [] { 120d, 200d, 80d, 160d, 300d, 199d, 26d, 245d, 222d };

        private double power;
        
        /// <summary>
        /// The remainder wraps the index, so i must not be negative; e.g. i = 10 gives index 1:
        /// Jane, female, level 6, 200 W, FTP 140, weight 65. Setting main changes only the
        /// username.
        /// </summary>
        public NearbyRidersListMockRider(int i, bool main)
        {
            Id = i;
            Username = usernames[i % usernames.Length];
            Gender = genders[i % genders.Length];
            Ftp = Gender == UserGender.Male ? 160 : 140;
            Weight = Gender == UserGender.Male ? 85 : 65;
            CareerLevelIndex = levels[i % levels.Length];

            power = powers[i % powers.Length];
            
            if (main)
            {
                Username = "Me";
            }
        }
        
        public int Id { get; private set; }
        public string FirebaseUid => string.Empty;
        public string Username { get; private set; }
        public string NameShort => string.Empty;
        public string NameLong => string.Empty;
        public string Team => string.Empty;
        public string CountryCode => "CZ";
        public UserGender Gender { get; private set; }
        public double Speed => 26d;
        public double TrainingTime => 600;
        public double StartTimeOffset { get; set; }
        public Color UserColor => Color.white;
        public double Ftp { get; private set; }
        public double Weight { get; private set; }
        public string AvatarUrl => string.Empty;
        public RiderPhysics PhysicalModel { get; }
        public BikePhysicalModelProperties BikePhysicalModel { get; }
        public int CareerLevelIndex { get; private set; }
        public int NetRank { get; set; }
        public Trajectory Route { get; }
        public IRouteMaxSpeed RouteMaxSpeed { get; }
        public double RouteDistance { get; set; }
        public double LapDistance => 0;
        public bool IsAtFinish => false;
        public double FinishTime => 0d;
        public bool IsBraking => false;
        public bool HiddenInRiderListViews { get => false; set { } }
        public UserAvatarSetup AvatarSetup { get; }
        public bool IsPriorityRider { get; set; }
        
        /// <summary>
        /// Returns the table power for any requested attribute.
        /// </summary>
        public double GetCurrentValue(SydenorAttribute attribute)
        {
            return power;
        }

        /// <summary>
        /// Does nothing, so the rider's values stay as constructed.
        /// </summary>
        public void Update(double trainingTime, double clockTime)
        {
            
        }

        public void BackToStart()
        {
            
        }

        public void SetMultiLap(int lapCount, double lapLength)
        {
            
        }
    }
}
