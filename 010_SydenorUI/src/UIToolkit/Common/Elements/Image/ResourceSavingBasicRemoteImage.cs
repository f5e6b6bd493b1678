/*
 * Adds a resource-saving switch to a remote image: while on, the default image is reported absent,
 * downloads are refused, and any loaded texture is dropped as soon as it is set. Turning the
 * switch off calls ReloadUrl to fetch again.
 */
using System;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Common.Elements.Image
{
    [UxmlElement("ResourceSavingBasicRemoteImage")]
    public class ResourceSavingBasicRemoteImage : BasicRemoteImage
    {
        protected override bool HasDefaultImage => base.HasDefaultImage && !resourceSavingMode;

        [Serializable]
        public new class UxmlSerializedData : BasicRemoteImage.UxmlSerializedData
        {
            public override object CreateInstance() => new ResourceSavingBasicRemoteImage();
        }

        private bool resourceSavingMode;

        public bool ResourceSavingMode
        {
            get => resourceSavingMode;
            set
            {
                if (resourceSavingMode == value)
                    return;
                resourceSavingMode = value;
                if (resourceSavingMode)
                {
                    SavingModeOn();
                }
                else
                {
                    SavingModeOff();
                }
            }
        }

        /// <summary>
        /// A texture that arrives while saving mode is on is released right after the base applies
        /// it.
        /// </summary>
        protected override void SetTexture(Texture2D texture)
        {
            base.SetTexture(texture);
            if (resourceSavingMode)
                SavingModeOn();
        }

        /// <summary>
        /// Short-circuits, so the base download is never attempted in saving mode.
        /// </summary>
        protected override bool DownloadImage()
        {
            return !resourceSavingMode && base.DownloadImage();
        }

        private void SavingModeOn()
        {            
            if (loadedImage == null)
                return;
            // The background style is cleared before the texture it may reference is destroyed.
            style.backgroundImage = StyleKeyword.None;
            UnityEngine.Object.Destroy(loadedImage);
            loadedImage = null;
        }

        private void SavingModeOff()
        {
            ReloadUrl();
        }
    }
}
