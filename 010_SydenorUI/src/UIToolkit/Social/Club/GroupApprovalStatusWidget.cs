/*
 * Shows a group's approval state as a banner. Approved hides it, Rejected shows a warning with an
 * edit link, and Pending shows a clock notice without the button. Set stores the group id and type
 * so the edit button's click handler can later build the riders-portal detail link for that group.
 * Where an external browser can be used, clicking opens the authenticated link and falls back to
 * the public link if fetching it throws. Otherwise it shows a QR dialog with the public link.
 */
using System;
using System.Threading.Tasks;
using SoldeTia.Bff.Model.Response;
using Caliburn.Micro;
using Sydenor.Backend.Http.UrlProvider;
using Sydenor.Backend.Http.UrlProvider.RidersPortal;
using Sydenor.Backend.Settings;
using Sydenor.Backend.Social.Model;
using Sydenor.Backend.Translation;
using Sydenor.UI.Common;
using Sydenor.UI.Common.Dialog.QR;
using Sydenor.UI.UIToolkit.Common.Dialogs;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Social.Club
{
    using QRDialog = Sydenor.UI.UIToolkit.Common.Dialogs.QRDialog;
    public class GroupApprovalStatusWidget : UitkTemplateScript
    {
        private SydenorUrlProvider urlProvider;
        private string groupId;
        private GroupType groupType;
        private readonly Image icon;
        private readonly Label title;
        private readonly Label text;
        private readonly Button editButton;

        public GroupApprovalStatusWidget(VisualElement root) : base(root)
        {
            urlProvider = IoC.Get<SydenorUrlProvider>();
            icon = root.AssertQ<Image>("Icon");
            title = root.AssertQ<Label>("TitleLabel");
            text = root.AssertQ<Label>("TextLabel");
            editButton = root.AssertQ<Button>("EditButton");
        }

        /// <summary>
        /// Call this before the edit button can be clicked, because OpenWebForGroupDetail reads
        /// groupId and groupType when it runs. A status other than these three cases leaves the
        /// widget's display and texts as they were.
        /// </summary>
        public void Set(string groupId, GroupApprovalStatus status, GroupType groupType)
        {
            this.groupId = groupId;
            this.groupType = groupType;

            switch (status)
            {
                case GroupApprovalStatus.Approved:
                {
                    SetDisplay(false);
                    break;
                }
                case GroupApprovalStatus.Rejected:
                {
                    SetDisplay(true);
                    editButton.SetDisplay(true);
                    // The handler reads the fields at click time, so it uses the values from the
                    // most recent Set call.
                    editButton.AsyncClicked(OpenWebForGroupDetail, "edit-button");
                    // Any group type other than Club gets the community wording, here and in the
                    // lines below.
                    editButton.text = groupType == GroupType.Club ? I18n.Get("EditClubLink") : I18n.Get("EditCommunityLink");
                    icon.vectorImage = Resources.Load<VectorImage>("Images/Vector/icon-warning-circle");
                    title.text = groupType == GroupType.Club ? I18n.Get("ClubRejectedApprovalTitle") : I18n.Get("CommunityRejectedApprovalTitle");
                    text.text = groupType == GroupType.Club ? I18n.Get("ClubRejectedApprovalText") : I18n.Get("CommunityRejectedApprovalText");
                    break;
                }
                case GroupApprovalStatus.Pending:
                {
                    SetDisplay(true);
                    editButton.SetDisplay(false);
                    icon.vectorImage = Resources.Load<VectorImage>("Images/Vector/icon-clock-outline");
                    title.text = I18n.Get("GroupPendingApprovalTitle");
                    text.text = groupType == GroupType.Club ? I18n.Get("ClubPendingApprovalText") : I18n.Get("CommunityPendingApprovalText");
                    break;
                }
            }
        }

        /// <summary>
        /// Club groups use the club detail page and every other type uses the community detail
        /// page, both addressed by the stored groupId.
        /// </summary>
        private async Task OpenWebForGroupDetail()
        {
            var url = groupType == GroupType.Club
                ? RidersPortalAuthUrl.ClubDetail
                : RidersPortalAuthUrl.CommunityDetail;

            // Without an external browser the authenticated link is never requested. The QR code
            // carries the public form of the same page.
            if (!AppConfig.CanUseExternalBrowser)
            {
                var dialog = QRDialog.Create(
                    QRDialogViewModelFactory.CreateFromStringUrl(
                        urlProvider.GetPublicUrl(url.ToPublic(), groupId).ToString(),
                        I18n.Get("RidersPortalQRDialogTitle")));
                ParentScreen?.ShowDialog(dialog);
                return;
            }

            // Any exception from GetAuthUrl is swallowed and the public link for the same page and
            // group is opened instead.
            try
            {
                Uri authUrl =
                    await urlProvider.GetAuthUrl(url, groupId);
                UIUtils.OpenUrl(authUrl);
            }
            catch
            {
                UIUtils.OpenUrl(urlProvider.GetPublicUrl(url.ToPublic(), groupId));
            }
        }
    }
}
