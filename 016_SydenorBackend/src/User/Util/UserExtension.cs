/*
 * Converts user, public profile, zone, club and subscription data between the service contract
 * types and the backend's own models. It also decides whether a profile belongs to a minor. Most
 * converters return null for null input, but zone conversion returns an empty container instead.
 * The enum mappings pick one value explicitly and send every other value to a fallback.
 */
using SoldeTia.Bff.Model.Basic;
using SoldeTia.Bff.Model.Response;
using SoldeTia.Bff.Model.Response.Subscription;
using Newtonsoft.Json;
using Sydenor.Backend.Career;
using Sydenor.Backend.User.Model;
using Sydenor.Backend.User.Subscription.DataContainer;
using Sydenor.Backend.Utils;
using PeldaRia.Utils.Units;
using System;
using System.Linq;
using UserGender = Sydenor.Backend.User.UserGender;

namespace Sydenor.Backend.User.Util
{
    public static class UserExtension
    {
        private const int MinorAgeThreshold = 18;
        
        /// <summary>
        /// A null profile, or one with neither age nor birth date, counts as a minor. A stored age
        /// takes precedence over the birth date.
        /// </summary>
        public static bool IsMinor(this IUserProfile profile)
        {
            if (profile == null)
            {
                return true;
            }
            if (profile.Age != null)
            {
                return profile.Age < MinorAgeThreshold;
            }
            if (profile.BirthDate != null)
            {
                var today = DateTime.Today;
                
                // Starts from the year difference and lowers it by one when this year's birthday
                // is still ahead. Example: the difference is 18 and the birthday is tomorrow. The
                // birth date is then later than today moved back 18 years, so age becomes 17 and
                // the user is a minor.
                var age = today.Year - profile.BirthDate.Value.Year;
                if (profile.BirthDate.Value.Date > today.AddYears(-age))
                {
                    age--;
                }
                return age < MinorAgeThreshold;
            }

            return true;
        }
        
        /// <summary>
        /// Missing weight or height take the UserConstants defaults of 75 and 180. Weight is
        /// rounded to one decimal, so 72.46 becomes 72.5, and height is rounded to a whole number.
        /// Math.Round rounds halves to even, so 180.5 becomes 180. FtpSource is converted by
        /// explicit cast, so its values must line up with the contract's.
        /// </summary>
        public static IUserProfile ToUserProfile(this UserDetailContractData data)
        {
            if (data == null)
            {
                return null;
            }

            return new BffUserProfile
            {
                LegacyUserId = data.LegacyUserId,
                FirebaseUid = data.FirebaseUid,
                Email = data.Email,
                Username = data.UserName,
                FirstName = data.FirstName,
                LastName = data.LastName,
                BirthDate = data.BirthDate,
                ProfileImageUrl = data.ProfileImageUrl,
                CountryCode = data.CountryCode,
                LanguageCode = data.LanguageCode,
                Gender = data.Gender.ToSydenorGender(),
                Weight = (float)Math.Round(data.Weight ?? UserConstants.MmdWeight.Default, 1),
                Height = Math.Round(data.Height ?? UserConstants.MmdHeight.Default, 0),
                Ftp = (int)data.Ftp,
                FtpSource = (Model.FtpSource)data.FtpSource,
                MaxHeartRate = data.MaxHeartRate,
                IsPrivate = data.IsPrivate,
                Age = data.Age,
                UnitSystem = data.UnitSystem.ToSydenorUnitSystem(),
                Club = data.Club.ToUserCurrentClubSnapshot(),
                UserColor = data.UserColor,
                AccountSet = data.AccountSet
            };
        }

        /// <summary>
        /// Copies the club field by field when present. Wraps the career level in
        /// CareerSubLevelData only when the contract supplies one.
        /// </summary>
        public static IPublicUserProfile ToUserPublicProfile(this PublicUserContractData data)
        {
            if (data == null)
            {
                return null;
            }
            
            return new BffPublicUserProfile()
            {
                FirebaseUid = data.FirebaseUid,
                Username = data.UserName,
                ProfileImageUrl = data.ProfileImageUrl,
                UserGender = data.UserGender.ToSydenorGender(),
                Age = data.Age,
                Club = data.Club == null ? null : new UserCurrentClubSnapshot
                {
                    Id = data.Club.Id,
                    Name = data.Club.Name,
                    Tag = data.Club.Tag,
                    LogoUrl = data.Club.LogoUrl,
                },
                CareerLevel = data.CareerLevel == null ? null : new CareerSubLevelData(data.CareerLevel),
                CountryCode = data.CountryCode
            };
        }

        /// <summary>
        /// Only Metric maps to Metric; every other contract value becomes Imperial.
        /// </summary>
        public static UnitSystem ToSydenorUnitSystem(this UnitSystemType type)
        {
            return type != UnitSystemType.Metric ? UnitSystem.Imperial : UnitSystem.Metric;
        }

        /// <summary>
        /// Male maps to Male, and every other non-null gender maps to Female.
        /// </summary>
        public static SoldeTia.Bff.Model.Basic.UserGender? ToBffGender(this UserGender? gender)
        {
            if (gender == null)
            {
                return null;
            }
            return gender == UserGender.Male ? SoldeTia.Bff.Model.Basic.UserGender.Male : SoldeTia.Bff.Model.Basic.UserGender.Female;
        }

        /// <summary>
        /// Metric maps to Metric, and every other non-null value maps to Imperial.
        /// </summary>
        public static UnitSystemType? ToBffUnitSystem(this UnitSystem? unitSystem)
        {
            if (unitSystem == null)
            {
                return null;
            }
            return unitSystem == UnitSystem.Metric ? UnitSystemType.Metric : UnitSystemType.Imperial;
        }

        /// <summary>
        /// Never returns null: a null contract, a null zone array or an empty array all yield an
        /// empty container. Each zone group's items must be non-null, because the item conversion
        /// enumerates them.
        /// </summary>
        public static IUserZonesContainer Convert(this AllUserZonesContractData contractData)
        {
            var container = new BffUserZonesContainer();
            if (contractData?.Zones == null || contractData.Zones.Length == 0)
            {
                return container;
            }

            foreach (var zonesContractData in contractData.Zones)
            {
                container.AddZone(new BffUserZoneItemsContainer
                {
                    Type = zonesContractData.Type.Convert(),
                    Items = zonesContractData.Zones.Convert()
                });
            }
            return container;
        }

        private static IUserZoneItem[] Convert(this UserZoneItemContractData[] items)
        {
            return items.Select(i => new BffUserZoneItem
            {
                Color = i.Color,
                Description = i.Description,
                Name = i.Name,
                AbsMax = i.AbsMax,
                AbsMin = i.AbsMin,
                PercentMax = i.PercentMax,
                PercentMin = i.PercentMin,
            }).ToArray<IUserZoneItem>();
        }

        /// <summary>
        /// Types other than Power and HeartRate map to Unknown instead of failing.
        /// </summary>
        private static ZoneType Convert(this UserZonesTypeContractData type)
        {
            switch (type)
            {
                case UserZonesTypeContractData.Power: return ZoneType.Power;
                case UserZonesTypeContractData.HeartRate: return ZoneType.HeartRate;
                default: return ZoneType.Unknown;
            }
        }

        /// <summary>
        /// The profile must not be null, since nothing checks it. The legacy user id goes to Id,
        /// the profile image URL to AvatarUrl and the user colour to JerseyColor; other profile
        /// fields are not kept.
        /// </summary>
        public static RememberMeUserData ToRememberMeUserData(this IUserProfile data)
        {
            return new RememberMeUserData
            {
                FirebaseUid = data.FirebaseUid,
                Email = data.Email,
                Username = data.Username,
                Id = data.LegacyUserId,
                AccountSet = data.AccountSet,
                AvatarUrl = data.ProfileImageUrl,
                FirstName = data.FirstName,
                JerseyColor = data.UserColor,
                LastName = data.LastName
            };
        }
        
        /// <summary>
        /// Returns null for null input and otherwise copies the five subscription overview fields.
        /// </summary>
        public static UserSubscriptionOverviewData FromContractData(this UserSubscriptionOverviewContractData data)
        {
            if (data == null)
            {
                return null;
            }

            return new UserSubscriptionOverviewData()
            {
                ExpiresInSeconds = data.ExpiresInSeconds,
                HasAvailableSubscription = data.HasAvailableSubscription,
                IsPaused = data.IsPaused,
                IsTrial = data.IsTrial,
                IsYearly = data.IsYearly
            };
        }
        
        /// <summary>
        /// Returns null when the user has no club, which ToUserProfile relies on for its Club
        /// field.
        /// </summary>
        public static UserCurrentClubSnapshot ToUserCurrentClubSnapshot(this UserCurrentClubContractData data)
        {
            return data is null 
                ? null 
                : new UserCurrentClubSnapshot
                {
                    Id = data.Id,
                    Name = data.Name,
                    Tag = data.Tag,
                    LogoUrl = data.LogoUrl,
                };
        }
    }
}
