/*
 * Wraps one pill-shaped download button that switches between two looks. UpdateProgress shows an
 * outline icon with a radial fill bar over it and "downloaded/total" text. UpdateStatus restores a
 * plain translated label chosen from the installer download status. Both end in SetPreferredSize,
 * which fits the button to this view and arranges its icon and label. The layout pass then sizes
 * the icon slot and lays the progress bar over it, and the button's Action raises OnClick.
 */
using System;
using PeldaRia.UI;
using Sydenor.Backend.Translation;
using Sydenor.Backend.Utils;
using Sydenor.UI.Common.Buttons;
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Common.Factories;
using Sydenor.UI.Common.Styles;
using Sydenor.Backend.Updater;

namespace Sydenor.UI.Update.New
{
    public class DownloadButtonView : UIRect
    {
        private SimpleButton downloadButton;
        protected UIRadialProgressBar videoDownloadProgressBar;
        public UnityEngine.UI.Button ButtonComponent => downloadButton?.ButtonComponent;
        public Action OnClick;

        private const string ProgressIconPath = "Images/Design3/DownloadProgressOutline";
        private const string ProgressFillIconPath = "Images/Design3/DownloadProgressFill";
        /// <summary>
        /// Loaded once, set as the button icon on every progress update, and cleared by
        /// UpdateStatus.
        /// </summary>
        private UnityEngine.Sprite progressIcon;

        protected override void Initialize() {
           base.Initialize();
           
           progressIcon = UnityEngine.Resources.Load<UnityEngine.Sprite>(ProgressIconPath);
            
           downloadButton = ButtonFactory.Design3.Create(transform, "downloadButton", ButtonStyles.Accent.Large);
           downloadButton.Action += () => OnClick?.Invoke();
           downloadButton.LeftInset =  48f;
           downloadButton.RightInset =  48f;
           downloadButton.Label.FontSize = 28f;
           
           // A child of the button that uses the fill sprite. LayoutChildren places it over the
           // icon, and it is shown only while progress is displayed.
           videoDownloadProgressBar = Create<UIRadialProgressBar>(downloadButton.transform, "videoDownloadProgressBar");
           var filled = UnityEngine.Resources.Load<UnityEngine.Sprite>(ProgressFillIconPath);
           videoDownloadProgressBar.SetGraphics(filled, null, Colors.Black, Colors.Black);
        }
        
        public void UpdateProgress(float downloadedBytes, float totalBytes) {
            downloadButton.Icon = progressIcon;
            downloadButton.Image.Color = Colors.Black;
            downloadButton.Label.Text = Units.FormatMemory(downloadedBytes) + "/" + Units.FormatMemory(totalBytes);
            videoDownloadProgressBar.Active = true;
            // This is the fraction done; for example, 25 MB of 100 MB gives 0.25.
            videoDownloadProgressBar.Value = downloadedBytes / totalBytes;
            
            SetPreferredSize();
        }
        
        public void UpdateStatus(InstallerFileDownloadStatus downloadStatus) {
            NeedsLayoutChildren = true;
            
            // InProgress returns before any change and keeps the progress look from
            // UpdateProgress. NotDownloaded and any unlisted status share the update label. Failed
            // still matches its own case even though it follows default.
            switch (downloadStatus) {
                case InstallerFileDownloadStatus.InProgress:
                    return;
                case InstallerFileDownloadStatus.Complete:
                    downloadButton.Label.Text = I18n.General.Get("installButton").ToUpper();
                    break;
                case InstallerFileDownloadStatus.NotDownloaded:
                default:
                    downloadButton.Label.Text = I18n.General.Get("updateButton").ToUpper();
                    break;
                case InstallerFileDownloadStatus.Failed:
                    downloadButton.Label.Text = I18n.General.Get("tryAgainButton").ToUpper();
                    break;
            }
            downloadButton.Icon = null;
            videoDownloadProgressBar.Active = false;
            SetPreferredSize();
        }
        
        private void SetPreferredSize() {
            downloadButton.Size = Size;
            // A radius of half the height rounds the ends fully into a pill.
            downloadButton.SetCornerRadius(Height/2);
            downloadButton.Label.TrimSize();

            if (downloadButton.Icon == null) {
                downloadButton.Label.Center = downloadButton.Size/2;
            }
            else {
                // Once LayoutChildren has given the image its 48x48 size, the image's right edge
                // is 48 + 48 = 96, so the label starts at 128.
                downloadButton.Image.CenterY = Height/2;
                downloadButton.Image.Left = 48;
                
                downloadButton.Label.CenterY = Height/2;
                downloadButton.Label.Left = downloadButton.Image.Right + 32;
            }
            NeedsLayoutChildren = true;
        }

        protected override void LayoutChildren() {
            base.LayoutChildren();

            // Without an icon, the image is collapsed to zero size so it takes no space.
            if (downloadButton.Icon == null) {
                downloadButton.Image.Size = UnityEngine.Vector2.zero; 
                return;
            }

            downloadButton.Image.Size = new UnityEngine.Vector2(48f, 48f); 
            videoDownloadProgressBar.Size = downloadButton.Image.Size;
            videoDownloadProgressBar.Position = downloadButton.Image.Position;
        }
    }
}
