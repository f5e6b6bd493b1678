using PeldaRia.Logging;
using PeldaRia.Maths;
using PeldaRia.UI.Controller;
using UnityEngine;

namespace PeldaRia.UI.FlashMessage {
    /// <summary>
    /// Shows a flash message, a view with its own Canvas and raycaster holding a left-aligned
    /// message label and a Hide button on the right. Showing and hiding are passed to the
    /// FlashMessagesController found in the scene when the message wakes. Without one, Show, Hide
    /// and HideAfter do nothing visible. SetPrefferedHeight sizes the view from the label's wrapped
    /// height, and layout gives the label the width that is left beside the button.
    /// </summary>
    public class UIFlashMessage : UIView {
        public const float DefaultTimeout = 5f;
        public const FlashMessageType DefaultType = FlashMessageType.Info;
        public const FlashMessageLocation DefaultLocation = FlashMessageLocation.Bottom;
        private FlashMessagesController controller;
        public Canvas CanvasComponent { get; private set; }
        public UnityEngine.UI.GraphicRaycaster GraphicRaycasterComponent { get; private set; }
        public UILabel MessageLabel { get; private set; }
        public UIButton HideButton { get; private set; }
        public float MinHeight { get; set; }
        public float MaxHeight { get; set; }
        public string Text {
            get => MessageLabel.Text;
            set => MessageLabel.Text = value;
        }
        public FlashMessageType Type { get; set; }
        public FlashMessageLocation Location { get; set; }
        public float Timeout { get; set; }
        public Insets MessageLabelInsets { get; set; }
        public Insets HideButtonInsets { get; set; }

        protected override void Awake ()
        {
            base.Awake();

            // The lookup runs once in Awake; a controller created later is not found.
            controller = UnityEngine.Object.FindObjectOfType<FlashMessagesController>();
        }

        protected override void Initialize ()
        {
            base.Initialize();

            CanvasComponent = AddComponent<UnityEngine.Canvas>();
            GraphicRaycasterComponent = AddComponent<UnityEngine.UI.GraphicRaycaster>();
            BackgroundColor = new Color(0.46f, 0.46f, 0.46f);

            MessageLabel = Create<UILabel>(transform, "MessageLabel");
            MessageLabel.Alignment = TextAnchor.MiddleLeft;
            MessageLabel.HorizontalOverflow = HorizontalWrapMode.Wrap;

            HideButton = Create<UIButton>(transform, "HideButton");
            HideButton.Label.Text = "Hide";
            // The button width is set once from its "Hide" text.
            HideButton.SetPreferredWidth();
            HideButton.Height = 44f;
            HideButton.OnClick.AddListener(Hide);

            MinHeight = 60f;
            MaxHeight = 300f;
            Type = DefaultType;
            Location = DefaultLocation;
            Timeout = DefaultTimeout;
            MessageLabelInsets = new Insets(10f, 10f, 5f, 10f);
            HideButtonInsets = new Insets(5f, 0f, 10f, 0f);
        }

        protected override void LayoutChildren ()
        {
            base.LayoutChildren();

            HideButton.Layout(1f, 0.5f, 1f, 0.5f, 0f, 0f, HideButtonInsets.right, 0f);

            // Must match the width used in SetPrefferedHeight, or the label wraps differently than
            // it was measured.
            MessageLabel.Width = GetMessageLabelPrefferedWidth();
            MessageLabel.Height = Height - MessageLabelInsets.topBottom;
            MessageLabel.Layout(0f, 0.5f, 0f, 0.5f, MessageLabelInsets.left, 0f, 0f, 0f);
        }

        /// <summary>
        /// The flag is read before the base call so that the hide button is laid out again whenever
        /// this view was due for layout.
        /// </summary>
        public override void LayoutChildrenIfNeeded()
        {
            bool childNeedsLayout = NeedsLayoutChildren;

            base.LayoutChildrenIfNeeded();

            // Keep HideButton in sync.
            if (childNeedsLayout) {
                HideButton.NeedsLayoutChildren = true;
                HideButton.LayoutChildrenIfNeeded();
            }
        }

        public virtual void SetPrefferedHeight()
        {
            // The label's wrapped height plus the vertical insets is clamped to between MinHeight
            // and MaxHeight. With a 30-tall label and topBottom 15, the result of 45 is raised to
            // the minimum of 60.
            Height = Mathf.Clamp(GetMessageLabelPrefferedHeight() + MessageLabelInsets.topBottom, MinHeight, MaxHeight);
        }

        protected virtual float GetMessageLabelPrefferedWidth()
        {
            // The width left after the hide button and both sets of horizontal insets.
            return Width - HideButton.Width - MessageLabelInsets.leftRight - HideButtonInsets.leftRight;
        }

        private float GetMessageLabelPrefferedHeight()
        {
            return MessageLabel.GetTrimmedSize(GetMessageLabelPrefferedWidth()).y;
        }

        public void Show ()
        {
            if (controller != null) {
                controller.ShowFlashMessage(this);
            }
        }

        public void Hide ()
        {
            if (controller != null) {
                controller.HideFlashMessage(this);
            }
        }

        /// <summary>
        /// Calls the controller's method for all messages, not one for this message.
        /// </summary>
        public void HideWithoutDelay()
        {
            if (controller != null) {
                controller.HideAllMessagesWithoutDelay();
            }
        }

        public virtual void HideAfter (float delay)
        {
            // The delay is in seconds. Invoke finds Hide by name, so renaming Hide stops this call
            // from working.
            Invoke(nameof(Hide), delay);
        }
    }
}
