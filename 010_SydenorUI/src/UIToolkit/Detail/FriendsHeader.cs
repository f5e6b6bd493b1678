/*
 * Binds a friends detail-page header: each container load shows the view model's title in upper
 * case, and the manage button either opens the friends page in an external browser or, when
 * external browsing is not allowed, shows a QR dialog built for friends. The URL provider is taken
 * from the IoC container in the constructor and shared by both paths.
 */
using System;
using System.Threading.Tasks;
using Sydenor.Backend.ContentProvider.Container;
using Sydenor.Backend.Friend.Model;
using Sydenor.Backend.Http.UrlProvider;
using RidersPortal = Sydenor.Backend.Http.UrlProvider.RidersPortal;
using Sydenor.UI.Common;
using Sydenor.UI.Common.Dialog.QR;
using Sydenor.UI.UIToolkit.Common.Dialogs;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Detail
{
using QRDialog = Sydenor.UI.UIToolkit.Common.Dialogs.QRDialog;
public class FriendsHeader : DetailContainerScript
{
	private SydenorUrlProvider sydenorUrlProvider;
	private readonly Label title;
	/// <summary>
	/// Chains to the root-only constructor first, so the load handler is registered before
	/// InitContainer is called with the container.
	/// </summary>
	public FriendsHeader(VisualElement root, DetailPageHeaderContainer<FriendsHeaderViewModel> container)
	: this(root)
	{
		InitContainer(container);
	}
	public FriendsHeader(VisualElement root)
	: base(root)
	{
		RegisterContainerLoaded<DetailPageHeaderContainer<FriendsHeaderViewModel>>(Set);
		sydenorUrlProvider = Caliburn.Micro.IoC.Get<SydenorUrlProvider>();
		title = root.AssertQ<Label>("Title");
		root.AssertQ<Button>("ManageButton").AsyncClicked(OpenManageFriendsAsync);
	}
	private void Set(DetailPageHeaderContainer<FriendsHeaderViewModel> container)
	{
		Set(container.Data);
	}
	private void Set(FriendsHeaderViewModel data)
	{
		// A null Title leaves the label text null instead of throwing.
		title.text = data.Title?.ToUpper();
	}
	private async Task OpenManageFriendsAsync()
	{
		if (Backend.Settings.AppConfig.CanUseExternalBrowser)
		{
			try
			{
				var url = await sydenorUrlProvider.GetAuthUrl(RidersPortal.RidersPortalAuthUrl.Friends);
				// The header may have been detached while the auth URL was awaited; in that case
				// nothing is opened.
				if (IsDetached)
				{
					return;
				}
				UIUtils.OpenUrl(url);
			}
			catch
			{
				// Any failure while fetching the auth URL falls back to the public form of the
				// same friends URL.
				UIUtils.OpenUrl(sydenorUrlProvider.GetPublicUrl(RidersPortal.RidersPortalAuthUrl.Friends.ToPublic()));
			}
		}
		else
		{
			var qrDialog = QRDialog.Create(QRDialogViewModelFactory.CreateFriends(sydenorUrlProvider));
			ParentScreen?.ShowDialog(qrDialog, true);
		}
	}
}
}
