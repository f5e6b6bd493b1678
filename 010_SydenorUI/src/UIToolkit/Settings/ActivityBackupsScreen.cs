/*
 * Lists the signed-in user's locally stored activity backups, newest first, and lets each row
 * reveal or share its backup file. LoadViews builds the menu, status bar and back-to-top button,
 * keeps the row template and empties the list, then starts Set without awaiting it. Set loads the
 * profile, creates the DAO for that uid, reads all records off the calling thread, rebuilds the
 * rows and then calls ReScan. How a file is shared depends on the platform: desktop opens the file
 * manager at the file, and mobile uses the native share sheet.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using Sydenor.Backend.Activity;
using Sydenor.Backend.Activity.Model.Upload;
using Sydenor.Backend.User;
using Sydenor.Backend.User.Model;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.UIToolkit.Common.Elements.Dashboard.Status;
using Sydenor.UI.UIToolkit.Common.Elements.Dashboard;
using Sydenor.UI.UIToolkit.Common.Elements.Scrollers;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Common.Navigation;
using PeldaRia.Common;
using PeldaRia.Utils.Threading;
using Caliburn.Micro;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Settings
{
	using StatusBar = Sydenor.UI.UIToolkit.Common.Elements.Dashboard.Status.StatusBar;
	using ContentMenu = Sydenor.UI.UIToolkit.Common.Elements.Dashboard.ContentMenu;
	public class ActivityBackupsScreen : UitkScreen, IScaling<DashboardScaling>
	{
		private ContentMenu contentMenu;
		private StatusBar statusBar;
		private VisualElement itemsList;
		private VisualTreeAsset itemTemplate;
		private IUserProfileManager userProfileManager;
		private ActivityDao activityDao;
		
		protected override void Awake()
		{
			base.Awake();
			userProfileManager = IoC.Get<IUserProfileManager>();
		}

		public override void OnEscape() => Close();
		
		protected override void LoadViews()
		{
			base.LoadViews();
			
			contentMenu = new ContentMenu(root.AssertQ("ContentMenu"), Close);
			statusBar = new StatusBar(root.AssertQ("StatusBar"));
			
			_ = new BackToBeginningButton(root.AssertQ<Button>("BackToTop"), root.AssertQ<ScrollView>("ContentScrollView"));

			itemsList = root.AssertQ("ActivityBackups");
			// The sample row in the layout serves only as a template. It must be captured before
			// Clear removes it from the list.
			itemTemplate = itemsList.AssertQ("ActivityBackupItem").GetTemplate();
			itemsList.Clear();
			
			// Set is not awaited, so the list stays empty until loading finishes.
			Set().AsyncCall(memberName: nameof(LoadViews));
		}

		private async Task Set()
		{
			var userProfile = await userProfileManager.GetUserAsync();
			// activityDao is assigned here and ShareBackup uses it to build paths. Rows, and so
			// their click handlers, only exist after this line has run.
			activityDao = new ActivityDao(userProfile.FirebaseUid);

			// LoadAll is moved off the calling thread with Task.Run.
			var activityUploadData = await Task.Run(() => activityDao.LoadAll());
			// With no records the method returns early, leaving the list empty and skipping
			// ReScan.
			if (activityUploadData.Count <= 0)
				return;
			
			itemsList.Clear();
			// Each row's closure captures its own record, so a button shares only that record.
			// Rows are sorted by Timestamp descending, which puts the newest at the top.
			foreach (var managementData in activityUploadData.Select(data =>
				         new ActivityBackupManagementData(data, () => { ShareBackup(data); })).OrderByDescending(
				         x => x.Timestamp))
			{
				var itemElement = new ActivityBackupItemElement(itemTemplate.CloneTree(), managementData);
				itemsList.Add(itemElement.Root);
			}

			ReScan();
		}

		protected override void SetUpNavigation(INavigationSetup navigationToSet)
		{
			// Only the action buttons present in the list when this runs get navigation links.
			var actionButtons = itemsList.Query<Button>("ActionButton").ToList();
			
			statusBar.NestedNavigation(navigationToSet, right: contentMenu.Root, down: itemsList);
			contentMenu.NestedNavigation(navigationToSet, up: statusBar.Or(itemsList), down: itemsList);

			// The buttons form a vertical chain, and every one goes left to the content menu. The
			// first goes up to the status bar and the last has no down target. With three buttons,
			// the middle one goes up to the first and down to the third.
			for (var i = 0; i < actionButtons.Count; i++)
			{
				actionButtons[i].Navigation(navigationToSet)
					.Left(contentMenu.Root)
					.Up(i > 0 ? (UitkNavigation.NavTarget) actionButtons[i - 1] : statusBar)
					.Down(i < actionButtons.Count - 1 ? actionButtons[i + 1] : null);
			}

			navigationToSet.Default = contentMenu;
		}
		
		/// <summary>
		/// Resolves the file path through activityDao and always tags the share as a new upload.
		/// </summary>
		private void ShareBackup(ActivityUploadData data) => ShareBackup(activityDao.ActivityPath(data), data.LocalId, true);

		private static void ShareBackup(string filePath, Guid localId, bool newActivityUpload)
		{
			var upload = newActivityUpload ? "NEW" : "OLD"; 
			try
			{
				// On a platform matching none of these branches, the click does nothing.
				if (Platform.IsMac)
				{
					Log.Warn(
						"[Activity Backup Management] - MacOs share! [LocalId: {LocalId}, Upload: {Upload}]",
						localId, upload);
					// macOS "open -R" reveals the file in Finder. Backslashes and double quotes
					// are escaped so the path stays a single quoted argument.
					Process.Start("open", "-R \"" + filePath.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"");
				}
				else if (Platform.IsWindows)
				{
					Log.Warn(
						"[Activity Backup Management] - Windows share! [LocalId: {LocalId}, Upload: {Upload}]",
						localId, upload);
					// Explorer's /select opens a window with the file selected. Forward slashes
					// are turned into backslashes first.
					Process.Start("explorer.exe", "/select,\"" + filePath.Replace('/', '\\') + "\"");
				}
				else if (Platform.IsMobile)
				{
					// The share result and the chosen target are only known in the callback, so
					// they are logged there.
					new NativeShare().AddFile(filePath)
						.SetCallback((result, shareTarget) => Log.Warn(
							"[Activity Backup Management] - Mobile share! [Result: {Result}, Target: {Target}, LocalId: {LocalId}, Upload: {Upload}]",
							result, shareTarget, localId, upload)).Share();
				}
			}
			catch (Exception ex)
			{
				// Any exception from starting the process or sharing is logged with the innermost
				// exception's message and is not rethrown.
				Log.Error(
					ex,
					"[Activity Backup Management] - Share failed! [Error: {Error}, LocalId: {LocalId}, Upload: {Upload}]",
					ex.GetBaseException().Message, localId, upload);
			}
		}
	}
}
