/*
 * Loads the personal records once the component starts, groups them by record type into Data and
 * asks the PersonalRecordsView on the same object to rebuild its rows. The view adds this
 * controller in its own Awake, so GetComponent here finds it. Within each type, records keep the
 * order in which the manager returned them.
 */
using System.Collections.Generic;
using Caliburn.Micro;
using Sydenor.Backend.PersonalRecords;
using Sydenor.Backend.PersonalRecords.Model;
using Sydenor.Backend.User;
using PeldaRia.UI.Controller;
using PeldaRia.Utils.Units;

namespace Sydenor.UI.UserProfile.PersonalRecords
{
    public class PersonalRecordsViewController : ViewController
    {
        /// <summary>
        /// Данные.
        /// </summary>
        public readonly Dictionary<PersonalRecordType, List<PersonalRecordItem>> Data =
            new Dictionary<PersonalRecordType, List<PersonalRecordItem>>();
        
        private IPersonalRecordsManager personalRecordsManager;
        private PersonalRecordsView view;
        private IUserProfileManager userProfileManager;
        
        /// <summary>
        /// Read from the current user on every access.
        /// </summary>
        public UnitSystem UnitSystem => userProfileManager.GetUser().UnitSystem;

        protected override void Awake()
        {
            base.Awake();
            personalRecordsManager = IoC.Get<IPersonalRecordsManager>();
            userProfileManager = IoC.Get<IUserProfileManager>();
            view = GetComponent<PersonalRecordsView>();
        }

        protected override void Start()
        {
            base.Start();
            LoadData();
        }

        private async void LoadData()
        {
            var data = await personalRecordsManager.GetPersonalRecordsAsync();
            // If this component was destroyed while the request was running, the result is dropped
            // and the view is left untouched.
            if (IsDestroyed)
            {
                return;
            }
            foreach (var record in data)
            {
                // The list for a type is created the first time that type appears, and later
                // records of the same type are appended to it.
                if (!Data.ContainsKey(record.Type))
                {
                    Data.Add(record.Type, new List<PersonalRecordItem>());
                }
                Data[record.Type].Add(record);
            }
            view.Repopulate();
        }
    }
}
