/*
 * Copies a creator's user name, Firebase uid and profile image URL from contract data into a
 * read-only object that compares by value.
 */
using System;
using SoldeTia.Bff.Model.Response;

namespace Sydenor.Backend.Content.Model
{
    /// <summary>
    /// Contains information of workout or route creator.
    /// </summary>
    public class CreatedByViewModel
    {
        public string UserName { get; }
        public string FirebaseUid { get; }
        public string ProfileImageUrl { get; }

        public CreatedByViewModel(CreatedByContractData container)
        {
            // Null contract data is rejected at construction, so every instance carries values
            // read from a container.
            if (container == null)
            {
                throw new ArgumentNullException("CreatedByViewModel cannot be created because container is null.");
            }

            this.UserName = container.UserName;
            this.FirebaseUid = container.FirebaseUid;
            this.ProfileImageUrl = container.ProfileImageUrl;
        }

        public override bool Equals(object obj)
        {
            // All three fields are compared ignoring case, so "Ana" and "ana" with otherwise equal
            // fields count as the same creator.
            return obj is CreatedByViewModel model &&
                   string.Equals(this.UserName, model.UserName, StringComparison.OrdinalIgnoreCase) &&
                   string.Equals(this.FirebaseUid, model.FirebaseUid, StringComparison.OrdinalIgnoreCase) &&
                   string.Equals(this.ProfileImageUrl, model.ProfileImageUrl, StringComparison.OrdinalIgnoreCase);
        }

        public override int GetHashCode()
        {
            // The hash combines all three fields in the same order they are added.
            var hash = new HashCode();
            hash.Add(this.UserName);
            hash.Add(this.FirebaseUid);
            hash.Add(this.ProfileImageUrl);
            return hash.ToHashCode();
        }
    }
}
