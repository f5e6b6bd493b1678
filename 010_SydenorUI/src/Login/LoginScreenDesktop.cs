/*
 * Builds the keyboard and controller focus graph for the desktop login screen. Start, OnEnable and
 * OnUserReload each call UpdateNavigation. It clears the UINavigation component and adds fresh
 * nodes for the language dropdown, the close button, the login box controls and every user-list
 * page with its remove button. It then links those nodes by direction according to currentState.
 * The remove buttons form a row above the user tiles, and both rows wrap to the language node at
 * their right end. Default focus is the email field in the Login state and the password field
 * otherwise.
 */
using Sydenor.UI.Common.Navigation;
using Sydenor.UI.Login.LoginBox;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Sydenor.UI.Login
{
    public class LoginScreenDesktop : LoginScreenBase
    {
        protected UINavigation navigation;

        protected override void Initialize()
        {
            base.Initialize();
            // UpdateNavigation returns early until this component exists, so calls that come
            // before Initialize do nothing.
            navigation = AddComponent<UINavigation>();
        }

        protected override void Start()
        {
            base.Start();
            UpdateNavigation();
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            UpdateNavigation();
        }

        protected override void OnUserReload()
        {
            base.OnUserReload();
            UpdateNavigation();
        }

        protected override void UpdateNavigation()
        {
            // The graph is only built while the navigation component is present and enabled, so a
            // disabled component keeps its old nodes.
            if (navigation == null || !navigation.enabled)
            {
                return;
            }

            // Clearing first stops each rebuild from adding a second set of nodes for the same
            // controls.
            navigation.Clear();

            var view = LoginBox;

            // Nodes
            GetNavigationNodes(view, 
								out var language, 
								out var close, 
								out var name, 
								out var pwd, 
								out var remember, 
								out var login, 
								out var forget, 
								out var userListNodes, 
								out var removeNodes, 
								out var firstUserNode,
								out var lastUserNode);

			// The user-list links are made before the state switch, so they exist in both the
			// Login and the Password state.
			CreateNavigationConnectionUserList( removeNodes, 
												language, 
												close, 
												userListNodes, 
												name);
			// Connections
			switch (currentState)
            {
                case LoginViewState.Login:
                    // With remembered users, Up from the email field goes to the first user tile;
                    // with an empty list FirstOrDefault gives null and it falls back to language.
                    name.Down(login)
                        .Up(firstUserNode ?? language);
                    login.Up(name)
                        .Left(remember);
                    remember.Up(login)
                        .Left(lastUserNode ?? name)
                        .Right(login);
                    // A null target leaves no link, so focus can't move right onto a hidden close
                    // button.
                    language.Down(name)
                        .Right(closeButton.Hidden ? null : close);
                    close.Left(language);
                    break;
                case LoginViewState.Password:
                    // Only the password, close, login and forgotten-password nodes get links here;
                    // the remember node and the email node get none in this state.
                    pwd.Down(login)
                        .Up(close);
                    close.Down(pwd);
                    login.Up(pwd)
                        .Left(view.ForgottenPassword.Hidden ? null : forget);
                    forget.Up(pwd)
                        .Right(login);
                    break;
            }

            // Any state other than Login makes the password field the default.
            navigation.Default = currentState == LoginViewState.Login ? name : pwd;
            // Runs once, after every link for this build has been set.
            navigation.UpdateTopology();
        }

        private void GetNavigationNodes(
									LoginBoxView view,
									out Node language, 
									out Node close, 
									out Node name, 
									out Node pwd, 
									out Node remember, 
									out Node login, 
									out Node forget,
									out List<Node> userListNodes,
									out List<Node> removeNodes,
									out Node firstUserNode,
									out Node lastUserNode)
        {
			language = navigation.Add(LanguageDropdown.ButtonComponent);
			close = navigation.Add(closeButton.ButtonComponent);
			(name, pwd, remember, login) = GetBaseLoginNodes();
			// The forgotten-password node is null when there is no login box view.
			forget = view != null ? navigation.Add(view.ForgottenPassword.ButtonComponent) : null;
			(userListNodes, removeNodes) = GetUserListNavigationNodes();
			// Both are null when no user pages exist; the ?? fallbacks in the Login case depend on
			// that.
			firstUserNode = userListNodes.FirstOrDefault();
			lastUserNode = userListNodes.LastOrDefault();
		}

		private (Node name,Node pwd, Node remember, Node login) GetBaseLoginNodes()
        {
			var nameNode = navigation.Add(LoginBox.EmailInput.InputFieldComponent);
			var pwdNode = navigation.Add(LoginBox.PasswordInput.InputFieldComponent);
			var rememberNode = navigation.Add(LoginBox.RememberCheckbox.ToggleComponent);
			var loginNode = navigation.Add(LoginBox.LoginButton.ButtonComponent);

			return (nameNode, pwdNode, rememberNode, loginNode);
		}

		private (List<Node> userListNodes, List<Node> removeNodes) GetUserListNavigationNodes()
		{
			var userListNodes = new List<Node>();
			var removeNodes = new List<Node>();

			// Pages that aren't UserListViewItem are skipped, and both lists gain one entry per
			// kept page, so index i refers to the same user in each.
			for (int i = 0; i < UserList.PageCount; i++)
			{
				if (UserList.GetPage(i) is User.UserListViewItem page)
				{
					userListNodes.Add(navigation.Add(page.ButtonComponent));
					removeNodes.Add(navigation.Add(page.RemoveButton.ButtonComponent));
				}
			}

			return (userListNodes, removeNodes);
		}

		private static void CreateNavigationConnectionUserList(	List<Node> removeNodes, 
																Node language, 
																Node close, 
																List<Node> userListNodes, 
																Node name)
		{
			for (int i = 0; i < removeNodes.Count; ++i)
			{
				var removeNode = removeNodes[i];
				// For three users, remove[0].Left is close (or language if close is null),
				// remove[1].Left is remove[0], and remove[2].Right is language; Down goes to that
				// user's tile.
				removeNode.Left(i > 0 ? removeNodes[i - 1] : (close ?? language))
					.Right(i < removeNodes.Count - 1 ? removeNodes[i + 1] : language)
					.Down(userListNodes[i])
					.Up(language);

				var userListNode = userListNodes[i];
				// The user tiles mirror the remove row: Up goes to the tile's own remove button
				// and Down goes to the email field.
				userListNode.Left(i > 0 ? userListNodes[i - 1] : (close ?? language))
					.Right(i < userListNodes.Count - 1 ? userListNodes[i + 1] : language)
					.Down(name)
					.Up(removeNodes[i]);
			}
		}
	}
}
