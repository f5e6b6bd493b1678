// Stand-in for UnityEngine.UIElements.ScrollView (the engine's UI Toolkit): a viewport over a content container that is moved by
// the scroll offset; the offset is the value of the two scrollers, whose high values follow the content's and viewport's
// layout (until the first layout the range is open). A wheel event scrolls by mouseWheelScrollSize per unit.
namespace UnityEngine.UIElements
{
    public class ScrollView : VisualElement
    {
        public static readonly string ussClassName = "unity-scroll-view";
        public static readonly string viewportUssClassName = ussClassName + "__content-viewport";
        public static readonly string contentUssClassName = ussClassName + "__content-container";
        public static readonly string hScrollerUssClassName = ussClassName + "__horizontal-scroller";
        public static readonly string vScrollerUssClassName = ussClassName + "__vertical-scroller";
        public static readonly string horizontalVariantUssClassName = ussClassName + "--horizontal";
        public static readonly string verticalVariantUssClassName = ussClassName + "--vertical";

        private readonly VisualElement m_ContentContainer;
        private ScrollViewMode m_Mode;

        public ScrollView() : this(ScrollViewMode.Vertical)
        {
        }

        public ScrollView(ScrollViewMode scrollViewMode)
        {
            AddToClassList(ussClassName);
            contentViewport = new VisualElement { name = "unity-content-viewport" };
            contentViewport.AddToClassList(viewportUssClassName);
            contentViewport.style.flexGrow = 1f;
            contentViewport.style.overflow = Overflow.Hidden;
            hierarchy.Add(contentViewport);
            m_ContentContainer = new VisualElement { name = "unity-content-container" };
            m_ContentContainer.AddToClassList(contentUssClassName);
            m_ContentContainer.usageHints = UsageHints.GroupTransform;
            contentViewport.Add(m_ContentContainer);
            horizontalScroller = new Scroller(0f, int.MaxValue, v => UpdateContentTransform(), SliderDirection.Horizontal) { name = "unity-horizontal-scroller" };
            horizontalScroller.AddToClassList(hScrollerUssClassName);
            // Both scrollers stay hidden here whatever the content's size; the engine by default
            // shows a scroller when the content overflows the viewport along its axis.
            horizontalScroller.style.display = DisplayStyle.None;
            hierarchy.Add(horizontalScroller);
            verticalScroller = new Scroller(0f, int.MaxValue, v => UpdateContentTransform(), SliderDirection.Vertical) { name = "unity-vertical-scroller" };
            verticalScroller.AddToClassList(vScrollerUssClassName);
            verticalScroller.style.display = DisplayStyle.None;
            hierarchy.Add(verticalScroller);
            mode = scrollViewMode;
            contentViewport.RegisterCallback<GeometryChangedEvent>(_ => UpdateScrollers());
            m_ContentContainer.RegisterCallback<GeometryChangedEvent>(_ => UpdateScrollers());
            RegisterCallback<WheelEvent>(OnScrollWheel);
        }

        public override VisualElement contentContainer => m_ContentContainer;

        public VisualElement contentViewport { get; }

        public Scroller horizontalScroller { get; }

        public Scroller verticalScroller { get; }

        public float mouseWheelScrollSize { get; set; } = 18f;

        public ScrollViewMode mode
        {
            get => m_Mode;
            set
            {
                m_Mode = value;
                // The VerticalAndHorizontal mode gets neither variant class here, unlike the
                // engine, which gives it a class of its own ending in "--vertical-horizontal".
                EnableInClassList(horizontalVariantUssClassName, value == ScrollViewMode.Horizontal);
                EnableInClassList(verticalVariantUssClassName, value == ScrollViewMode.Vertical);
                // The content takes its own size along the scrolled axes.
                m_ContentContainer.style.flexShrink = 0f;
                m_ContentContainer.style.flexDirection = value == ScrollViewMode.Horizontal ? FlexDirection.Row : FlexDirection.Column;
                m_ContentContainer.style.position = value == ScrollViewMode.Vertical ? Position.Relative : Position.Absolute;
            }
        }

        public Vector2 scrollOffset
        {
            get => new Vector2(horizontalScroller.value, verticalScroller.value);
            set
            {
                if (value == scrollOffset)
                    return;
                horizontalScroller.value = value.x;
                verticalScroller.value = value.y;
                UpdateContentTransform();
            }
        }

        // Scrolls the least so that the child is fully inside the viewport.
        public void ScrollTo(VisualElement child)
        {
            if (child == null)
                throw new System.ArgumentNullException(nameof(child));
            if (!m_ContentContainer.Contains(child))
                throw new System.ArgumentException("Cannot scroll to a VisualElement that's not a child of the ScrollView content-container.");
            var viewport = contentViewport.layout;
            var bound = child.ChangeCoordinatesTo(m_ContentContainer, new Rect(0f, 0f, child.layout.width, child.layout.height));
            var offset = scrollOffset;
            if (!float.IsNaN(viewport.height))
            {
                if (bound.yMin < offset.y)
                    offset.y = bound.yMin;
                else if (bound.yMax > offset.y + viewport.height)
                    offset.y = bound.yMax - viewport.height;
            }
            if (!float.IsNaN(viewport.width))
            {
                if (bound.xMin < offset.x)
                    offset.x = bound.xMin;
                else if (bound.xMax > offset.x + viewport.width)
                    offset.x = bound.xMax - viewport.width;
            }
            scrollOffset = offset;
        }

        private void UpdateScrollers()
        {
            var viewport = contentViewport.layout;
            var content = m_ContentContainer.layout;
            if (float.IsNaN(viewport.width) || float.IsNaN(content.width))
                return;
            horizontalScroller.highValue = m_Mode == ScrollViewMode.Vertical ? 0f : Mathf.Max(0f, content.width - viewport.width);
            verticalScroller.highValue = m_Mode == ScrollViewMode.Horizontal ? 0f : Mathf.Max(0f, content.height - viewport.height);
            UpdateContentTransform();
        }

        private void UpdateContentTransform()
        {
            var offset = scrollOffset;
            m_ContentContainer.transform.position = new Vector3(-offset.x, -offset.y, 0f);
        }

        private void OnScrollWheel(WheelEvent evt)
        {
            if (mouseWheelScrollSize == 0f)
                return;
            var before = scrollOffset;
            if (m_Mode != ScrollViewMode.Horizontal)
                verticalScroller.value += evt.delta.y * mouseWheelScrollSize;
            if (m_Mode != ScrollViewMode.Vertical)
                horizontalScroller.value += (m_Mode == ScrollViewMode.Horizontal ? evt.delta.y + evt.delta.x : evt.delta.x) * mouseWheelScrollSize;
            if (scrollOffset != before)
                evt.StopPropagation();
        }
    }
}
