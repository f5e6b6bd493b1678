/*
 * Feeds the settings view from the user profile and writes edits back. Awake caches the view, the
 * profile manager taken from the IoC container, and the current profile. Start shows that profile
 * at once and starts an asynchronous fetch of fresh data. It then makes the FTP, weight and gender
 * rows editable, with callbacks that update the view and save through the manager. Both profile
 * message handlers and the fetch redraw the rows, skipping the work once the controller is
 * destroyed.
 */
using Sydenor.Backend.Storage;
using Sydenor.Backend.User;
using Sydenor.Backend.User.Model;
using Sydenor.Backend.Utils;
using Sydenor.UI.UserProfile.Settings;
using PeldaRia.Common;
using PeldaRia.UI.Controller;
using PeldaRia.Utils.Threading;
using PeldaRia.Utils.Units;
using System.Threading.Tasks;
using UnityEngine;
using Sydenor.Backend.Translation;

namespace Sydenor.UI.UserProfile.Settings
{
    public class SettingsViewController : ViewController, Caliburn.Micro.IHandle<UserDataChangedMessage>, Caliburn.Micro.IHandle<UserRefreshedMessage>
    {
        private SettingsView view;
        private IUserProfileManager userProfileManager;
        private IUserProfile user;
        private PlatformType platform;

        protected override void Awake()
        {
            base.Awake();
            view = GetComponent<SettingsView>();

            userProfileManager = Caliburn.Micro.IoC.Get<IUserProfileManager>();
            user = userProfileManager.GetUser();
            platform = Platform.Type();
        }

        protected override void Start()
        {
            base.Start();

            // Shows the cached profile first; AsyncCall starts the fetch without waiting, and the
            // rows are replaced when fresh data arrives.
            UpdateUserData(user);

            UpdateWithFreshData().AsyncCall();

            int min = Backend.User.UserConstants.MmdFtp.Min;
            int max = Backend.User.UserConstants.MmdFtp.Max;

            view.FtpItem.SetEditable(min, max, I18n.Other.Get("userProfileFtpErrorMessageFormat", min, max), SetFtp);

            // Weight limits follow the unit system of the profile cached in Awake and are cast to
            // int, dropping any fraction.
            min = (int)Backend.User.UserConstants.MmdWeight.GetMin(user.UnitSystem);
            max = (int)Backend.User.UserConstants.MmdWeight.GetMax(user.UnitSystem);
            view.WeightItem.SetEditable(min, max, I18n.Other.Get("userProfileWeightErrorMessageFormat", min, max), SetWeight);

            // Gender arrives as the numbers 0 and 1, which SetGender casts to UserGender; no error
            // text is set.
            view.GenderItem.SetEditable(0, 1, "", SetGender);
        }

        protected void Update()
        {
            // The tvOS edit-exit check runs on both tvOS and mobile platform types.
            if (platform == PlatformType.TvOS || platform == PlatformType.Mobile)
            {
                SettingsItem.UpdateNavigationForTvOS();
            }
        }

        public void SetWeight(double newValue)
        {
            // With English units the typed weight is in pounds; converting it means both the view
            // and the saved profile get kilograms.
            if (user.UnitSystem == UnitSystem.English)
            {
                newValue = UnitConverter.ConvertMass(newValue, Unit.Pound, Unit.Kilogram);
            }
            view.SetWeight(newValue, user.UnitSystem);

            //update value in userProfile
            userProfileManager.SaveIf(u => u.WithWeight(newValue).Done());
        }

        public void SetGender(double newValue)
        {
            view.SetGender((UserGender)(int)newValue);

            //update value in userProfile
            userProfileManager.SaveIf(u => u.WithGender((UserGender)(int)newValue).Done());
        }

        public void SetFtp(double newValue)
        {
            // The cast truncates, so 250.7 becomes 250 in both the view and the saved profile.
            view.SetFtp((int)newValue);

            //update value in userProfile
            userProfileManager.SaveIf(u => u.WithFtp((int)newValue).Done());
        }

        private void UpdateUserData(IUserProfile userProfile)
        {
            if (userProfile == null) return;

            view.SetUserName(userProfile.Username);
            // A null BirthDate becomes default, which the view shows as not set.
            view.SetDateOfBirth(userProfile.BirthDate ?? default);
            view.SetGender(userProfile.Gender);
            view.SetWeight(userProfile.Weight, userProfile.UnitSystem);
            view.SetHeight(userProfile.Height, userProfile.UnitSystem);
            view.SetFtp(userProfile.Ftp);
        }

        private async Task UpdateWithFreshData()
        {
            var freshUser = await userProfileManager.GetUserAsync(true);
            // The await can finish after the object is destroyed; returning here keeps
            // UpdateUserData away from a destroyed view.
            if (IsDestroyed)
            {
                return;
            }
            UpdateUserData(freshUser);
        }

        public void Handle(UserDataChangedMessage message)
        {
            if (IsDestroyed)
            {
                return;
            }
            UpdateUserData(message.Data);
        }

        public void Handle(UserRefreshedMessage message)
        {
            if (IsDestroyed)
            {
                return;
            }
            UpdateUserData(message.User);
        }
    }
}
