/*
 * Hold the data for a group member that the UI shows. GroupMemberData carries the summary fields,
 * and GroupMemberDetailData adds gender, an optional age and a country code, which
 * GroupMemberDetailScreen.SetData reads when the member is not in the friends list.
 */
using MPCommon.Messages;
using Sydenor.Backend.Career;
using Sydenor.Backend.User;
using Sydenor.Backend.User.Model;

namespace Sydenor.UI.UIToolkit.Social
{
    public class GroupMemberData
    {
        public string UserId { get; }
        public string ProfileImageUrl { get; }
        public string UserName { get; }
        public UserOnlineState Status { get; }
        public CareerSubLevelData CareerLevel { get; }
        public bool ShowStatus { get; }
        /// <summary>
        /// The only property with a public setter; all others are fixed once the constructor has
        /// run.
        /// </summary>
        public bool IsOwner { get; set; }

        public GroupMemberData(string userId, string profileImageUrl, string userName, UserOnlineState status, CareerSubLevelData careerLevel, bool showStatus, bool isOwner)
        {
            UserId = userId;
            ProfileImageUrl = profileImageUrl;
            UserName = userName;
            Status = status;
            CareerLevel = careerLevel;
            ShowStatus = showStatus;
            IsOwner = isOwner;
        }
    }

    public class GroupMemberDetailData : GroupMemberData
    {
        public UserGender UserGender { get; }
        /// <summary>
        /// Null when the age is not known; SetData then leaves the age-group label unchanged.
        /// </summary>
        public int? Age { get; }
        /// <summary>
        /// Matched without regard to case against two-letter country codes; a code with no match is
        /// shown as it is.
        /// </summary>
        public string CountryCode { get; }

        public GroupMemberDetailData(string userId, string profileImageUrl, string userName, UserOnlineState status, CareerSubLevelData careerLevel, bool showStatus, bool isOwner, UserGender userGender, int? age, string countryCode) : base(userId, profileImageUrl, userName, status, careerLevel, showStatus, isOwner)
        {
            UserGender = userGender;
            Age = age;
            CountryCode = countryCode;
        }
    }
}
