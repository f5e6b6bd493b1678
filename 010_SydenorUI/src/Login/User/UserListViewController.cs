/*
 * Links UserListView to ILoginManager, which is resolved in Awake. LoadData reads the remembered
 * users and passes them to the UserListView on the same GameObject. RemoveRememberMe forwards a
 * removal by uid.
 */
using Caliburn.Micro;
using PeldaRia.UI.Controller;
using System.Collections.Generic;
using Sydenor.Backend.Auth;
using Sydenor.Backend.User.Model;

namespace Sydenor.UI.Login.User
{
    public class UserListViewController : ViewController
    {
        private ILoginManager loginManager;
        private UserListView view;
        
        protected override void Awake()
        {
            base.Awake();
            
            loginManager = IoC.Get<ILoginManager>();
        }

        public void LoadData()
        {
            // The view is looked up again on every load.
            view = GetComponent<UserListView>();
            IReadOnlyList<RememberMeUserData> users = loginManager.GetRememberedUsers();
            view.SetUsers(users);
        }

        public void RemoveRememberMe(string firebaseUid)
        {
            loginManager.RemoveRememberMe(firebaseUid);
        }
    }
}
