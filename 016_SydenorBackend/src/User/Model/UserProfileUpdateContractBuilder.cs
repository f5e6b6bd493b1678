/*
 * Builds a partial user detail update by comparing each requested value with the original contract
 * passed to the constructor. Each chainable With method writes a field into the update object only
 * when it differs from the original, and then sets a shared changed flag. The calls may come in
 * any order. Build returns the update, or null when no call found a difference.
 */
using SoldeTia.Bff.Model.Basic;
using SoldeTia.Bff.Model.Requests;
using SoldeTia.Bff.Model.Response;
using Sydenor.Backend.User.Util;
using PeldaRia.Utils.Units;

namespace Sydenor.Backend.User.Model
{
    public class UserProfileUpdateContractBuilder : IUserProfileUpdater
    {
        private readonly UserDetailContractData originData;
        private readonly UserDetailUpdateContractData updateItem;

        /// <summary>
        /// Once set, this flag stays true. A later call that matches the original value neither
        /// clears it nor undoes a field written earlier.
        /// </summary>
        private bool changed = false;

        public UserProfileUpdateContractBuilder(UserDetailContractData originData)
        {
            this.originData = originData;
            this.updateItem = new UserDetailUpdateContractData();
        }

        public UserProfileUpdateContractBuilder WithFtp(double? ftp)
        {
            // Example: with an original Ftp of 250, WithFtp(250) leaves the update untouched,
            // while WithFtp(260) sets Ftp to 260 and marks a change.
            if (originData.Ftp != ftp)
            {
                updateItem.Ftp = ftp;
                changed = true;
            }

            return this;
        }

        public UserProfileUpdateContractBuilder WithWeight(double? weight)
        {
            if (originData.Weight != weight)
            {
                updateItem.Weight = weight;
                changed = true;
            }

            return this;
        }

        public UserProfileUpdateContractBuilder WithGender(UserGender? gender)
        {
            // The gender is converted to the contract type before the comparison, so equality is
            // judged in contract terms; WithUnitSystem does the same for the unit system.
            var contractGender = gender.ToBffGender();
            if (originData.Gender != contractGender)
            {
                updateItem.Gender = contractGender;
                changed = true;
            }

            return this;
        }

        public UserProfileUpdateContractBuilder WithLanguage(string lang)
        {
            if (originData.LanguageCode != lang)
            {
                updateItem.Language = lang;
                changed = true;
            }

            return this;
        }

        public UserProfileUpdateContractBuilder WithUnitSystem(UnitSystem? unitSystem)
        {
            var contractUnitSystemNullable = unitSystem.ToBffUnitSystem();
            if (originData.UnitSystem != contractUnitSystemNullable)
            {
                updateItem.UnitSystem = contractUnitSystemNullable;
                changed = true;
            }

            return this;
        }

        /// <summary>
        /// Reports whether any field differs, not whether building has finished.
        /// </summary>
        public bool Done()
        {
            return changed;
        }

        public UserDetailUpdateContractData Build()
        {
            // Null signals that there is nothing to send.
            return changed ? updateItem : null;
        }
    }
}
