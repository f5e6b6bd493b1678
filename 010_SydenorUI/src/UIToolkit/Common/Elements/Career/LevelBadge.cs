/*
 * Draws a career level badge: a remote border image with the level number centred on top of it.
 * SetLevel stores low- and high-resolution border URLs, and the variant picks which one Reload
 * loads. Reload also updates the label text and colour class, and recalculates the font size from
 * the image's resolved size. That sizing is repeated on every geometry change while the element is
 * attached to a panel. A nested serialization class lets the variant and level index be set as
 * UXML attributes.
 */
using Sydenor.Backend.Career.Model;
using Sydenor.UI.UIToolkit.Common.Elements.Image;
using System;
using System.Diagnostics;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Common.Elements.Career
{
    [UxmlElement("LevelBadge")]
    public class LevelBadge : VisualElement
    {
        /// <summary>
        /// Raised whenever the inner border image reports a loaded image.
        /// </summary>
        public event Action ImageLoaded;
        
        #region Constants

        private const string BorderPlaceholderPath = "Images/Design3/icon-badge-placeholder";
        /// <summary>
        /// Shared by all badges and loaded from Resources by the first constructor that finds it
        /// null.
        /// </summary>
        private static Texture2D borderPlaceholder;

        public enum BadgeVariant
        {
            FullSize,
            Simplified
        }

        #endregion

        private BasicRemoteImage borderImage;
        private Label levelLabel;

        private string fullSizeBorderUrl;
        private string simplifiedBorderUrl;
        protected BadgeVariant variant;
        private int levelIndex;

        #region Properties

        [Header("Badge settings")]
        [UxmlAttribute("variant")]
        public BadgeVariant Variant
        {
            get => variant;
            // Assigning the current value does nothing; any other value reloads the badge.
            set
            {
                if (variant == value)
                    return;

                variant = value;
                Reload();
            }
        }

        [UxmlAttribute("level-index")]
        public int LevelIndex
        {
            get => levelIndex;
            set
            {
                if (levelIndex == value)
                    return;

                levelIndex = value;
                Reload();
            }
        }

        public LevelBadge()
        {
            if (borderPlaceholder == null)
                borderPlaceholder = Resources.Load<Texture2D>(BorderPlaceholderPath);

            // instantiate image from UIToolkit
            borderImage = new BasicRemoteImage();
            borderImage.DefaultImage = borderPlaceholder;
            borderImage.ScaleMode = BasicRemoteImage.ScalingMode.Fit;
            borderImage.style.flexGrow = 1;
            borderImage.ImageLoaded += () => ImageLoaded?.Invoke();
            Add(borderImage);

            levelLabel = new Label();
            levelLabel.AddToClassList("extra-bold20");
            levelLabel.style.position = Position.Absolute;
            levelLabel.style.top = levelLabel.style.right = levelLabel.style.bottom = levelLabel.style.left = 0;
            levelLabel.style.unityTextAlign = TextAnchor.MiddleCenter;
            borderImage.Add(levelLabel);

            Reload();

            RegisterCallback<DetachFromPanelEvent>(OnDetachFromPanel);
            RegisterCallback<AttachToPanelEvent>(OnAttachToPanel);
        }

        #endregion

        #region Public methods

        public void SetLevel(CareerLevelViewModel level)
        {
            // A null level clears both URLs and the image. It leaves levelIndex and the label text
            // unchanged, because Reload is not called.
            if (level == null)
            {
                simplifiedBorderUrl = null;
                fullSizeBorderUrl = null;
                borderImage.Url = null;

                return;
            }

            // Skips the reload when the level and both URLs match what is already shown.
            if (level.Level == levelIndex &&
                simplifiedBorderUrl == level.TemplateLowResolutionUrl &&
                fullSizeBorderUrl == level.TemplateHighResolutionUrl)
            {
                return;
            }
                
            
            simplifiedBorderUrl = level.TemplateLowResolutionUrl;
            fullSizeBorderUrl = level.TemplateHighResolutionUrl;
            // Written to the field rather than the property, so the badge reloads only once,
            // below.
            levelIndex = level.Level;

            Reload();
        }

        #endregion

        private void Reload()
        {
            var borderUrl = variant == BadgeVariant.FullSize ? fullSizeBorderUrl : simplifiedBorderUrl;
            // Clearing first means the next assignment always goes from null to borderUrl, even
            // when the URL is the same as before.
            borderImage.Url = null;
            borderImage.Url = borderUrl;

            // levelIndex is zero-based: index 0 shows "1" and index 68 shows "69".
            levelLabel.text = string.Format("{0}", levelIndex + 1);

            // Index 68 (shown as 69) still uses "default"; from index 69 (shown as 70) on, the
            // label uses "on-color" instead.
            levelLabel.EnableInClassList("default", levelIndex < 69);
            levelLabel.EnableInClassList("on-color", levelIndex >= 69);

            SetLabelSize();
        }

        private void SetLabelSize()
        {
            // Uses the smaller side. For example, a 120x100 full-size badge at index 5 gets 100 /
            // 2.4 = 41.67, rounded to font size 42, and a bottom offset of 100 * 0.022 = 2.2.
            var squareSizeMin = Mathf.Min(borderImage.resolvedStyle.height, borderImage.resolvedStyle.width);
            float fontSizeDivider;
            switch (variant)
            {
                case BadgeVariant.FullSize:
                    // From index 99 on, the label shows three digits ("100" and up), so a larger
                    // divider gives a smaller font.
                    fontSizeDivider = levelIndex >= 99 ? 2.88f : 2.4f;
                    break;
                case BadgeVariant.Simplified:
                    fontSizeDivider = levelIndex >= 99 ? 2.1f : 1.6f;
                    break;
                default:
                    fontSizeDivider = 2.4f; // could never happen
                    break;
            }

            levelLabel.style.fontSize = Mathf.RoundToInt(squareSizeMin / fontSizeDivider);
            levelLabel.style.bottom = variant == BadgeVariant.FullSize ? squareSizeMin * 0.022f : 0;
        }

        private void GeometryChanged(GeometryChangedEvent _)
        {
            SetLabelSize();
        }

        /// <summary>
        /// The geometry callback is registered on attach and removed on detach, so sizing follows
        /// layout only while the badge is in a panel.
        /// </summary>
        private void OnDetachFromPanel(DetachFromPanelEvent evt)
        {
            UnregisterCallback<GeometryChangedEvent>(GeometryChanged);
        }

        private void OnAttachToPanel(AttachToPanelEvent evt)
        {
            RegisterCallback<GeometryChangedEvent>(GeometryChanged);
        }

        #region Uxml serialization stuff

        [Serializable]
        public new class UxmlSerializedData : VisualElement.UxmlSerializedData
        {
            [Header("Badge settings")]
            [UxmlAttribute("variant")] [SerializeField] private BadgeVariant Variant;
            [UxmlAttribute("level-index")] [SerializeField] private int LevelIndex;
            
            [SerializeField, UxmlIgnore, HideInInspector] private UxmlAttributeFlags Variant_UxmlAttributeFlags;
            [SerializeField, UxmlIgnore, HideInInspector] private UxmlAttributeFlags LevelIndex_UxmlAttributeFlags;
            
            #region Overrides

#pragma warning disable 612, 618
            [RegisterUxmlCache]
            [Conditional("UNITY_EDITOR")]
            public new static void Register()
            {
                UxmlDescriptionCache.RegisterType(typeof(UxmlSerializedData), new UxmlAttributeNames[]
                {
                    new("Variant", "variant"),
                    new("LevelIndex", "level-index")
                });
            }
            
            public override object CreateInstance() => new LevelBadge();

            public override void Deserialize(object obj)
            {
                base.Deserialize(obj);
                var e = (LevelBadge) obj;

                // Each attribute is applied only when its flags say it should be written. It goes
                // through the public property, so a change reloads the badge.
                if (ShouldWriteAttributeValue(Variant_UxmlAttributeFlags))
                    e.Variant = Variant;
            
                if (ShouldWriteAttributeValue(LevelIndex_UxmlAttributeFlags))
                    e.LevelIndex = LevelIndex;
            }
#pragma warning restore 612, 618

            #endregion
        }

        #endregion
    }
}
