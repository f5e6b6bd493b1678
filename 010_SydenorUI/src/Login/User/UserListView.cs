/*
 * Page view that lists remembered users. Initialize adds a UserListViewController and loads the
 * data; that controller calls SetUsers, which rebuilds the pages. Each tile reports selection
 * through UserSelected with its uid. A removal goes through the controller, then the page is
 * dropped, LastItemRemoved fires if no pages are left, and UserRemoved fires.
 */
using PeldaRia.UI.PageView;
using System;
using System.Collections.Generic;
using Sydenor.Backend.User.Model;
using Sydenor.Backend.Utils;
using Sydenor.Backend.Storage;

namespace Sydenor.UI.Login.User
{
    public class UserListView : UIPageView
    {
        public Action<string> UserSelected;
        
        public Action<string> UserRemoved;
        
        public Action LastItemRemoved;
		
        protected UserListViewController controller;
        
        protected override void Initialize()
        {
            base.Initialize();

            controller = gameObject.AddComponent<UserListViewController>();
            
            controller.LoadData();
        }

        public void ReloadUsers()
        {
            controller.LoadData();
        }

        public void SetUsers(IReadOnlyList<RememberMeUserData> users)
        {
            // Clears the existing pages so reloading doesn't duplicate users.
            RemoveAllPages();
            foreach (var user in users)
            {
	            AddPage(CreateUserView(user));
            }
        }
        
        protected UserListViewItem CreateUserView(RememberMeUserData user)
        {
	        var item = Create<UserListViewItem>(transform);
            
	        // Accounts without a set profile are shown by email.
	        var displayName = user.AccountSet ? user.Username : user.Email;
	        item.Set(
		        user.FirebaseUid,
		        displayName,
		        user.AvatarUrl,
		        ColorUtils.FromHex(user.JerseyColor),
		        OnRemoveButtonClicked);
	        item.OnClick.AddListener(() => { UserSelected?.Invoke(user.FirebaseUid); });

	        return item;
        }
        
        private void OnRemoveButtonClicked(string firebaseUid)
        {
	        controller.RemoveRememberMe(firebaseUid);
	        // Only the first page with a matching uid is removed.
	        for (int i = 0; i < PageCount; i++)
	        {
		        var page = (UserListViewItem)GetPage(i);
		        if (page.FirebaseUid == firebaseUid)
		        {
			        RemovePage(i);
			        break;
		        }
	        }

	        // LastItemRemoved fires before UserRemoved.
	        if (PageCount == 0)
	        {
		        LastItemRemoved?.Invoke();
	        }
	        UserRemoved?.Invoke(firebaseUid);
        }
    }
}
