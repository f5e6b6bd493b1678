/*
 * User detail screen address keyed by the "user-id" parameter. ShowStatus and IsOwner live only in
 * properties, so they take no part in equality.
 */
using System;

namespace Sydenor.Backend.ContentProvider
{
    public class UserDetailScreenAddress : BaseScreenAddress
    {
        public static UserDetailScreenAddress FromAddress(IAddressable address)
        {
            if (address == null)
            {
                throw new ArgumentNullException(nameof(address));
            }

            // Addresses resolved this way always show status and are never owner views; a missing
            // user id makes GetParameter throw.
            const bool showStatus = true;
            const bool isOwner = false;
            var userId = address.GetParameter(UserIdParamName);

            return new UserDetailScreenAddress(userId, showStatus, isOwner);
        }

        public const string UserIdParamName = "user-id";

        public UserDetailScreenAddress(string userId, bool showStatus = true, bool isOwner = false)
            : base(ScreenType.UserDetailScreen, AddressParameters.Builder().Add("user-id", userId).Build())
        {
            UserId = userId;
            ShowStatus = showStatus;
            IsOwner = isOwner;
        }

        public string UserId { get; }
        public bool ShowStatus { get; }
        public bool IsOwner { get; }
    }
}
