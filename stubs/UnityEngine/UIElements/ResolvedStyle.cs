// Stand-in for the resolved style of an element (internal to the engine) (the engine's UI Toolkit): reads an element's layout rectangle, its inline values (percentages of the parent's width), the parent's value for inherited properties, or the default.
using System.Collections.Generic;

namespace UnityEngine.UIElements
{
    /// <summary>
    /// Values come only from the element's inline style, its layout and, for inherited properties,
    /// its ancestors' inline styles. The engine resolves values through its style sheets (USS) as
    /// well, so a value set only in a style sheet never shows up here, and the getter returns its
    /// fallback.
    /// </summary>
    internal sealed class ResolvedStyle : IResolvedStyle
    {
        private readonly VisualElement owner;

        public ResolvedStyle(VisualElement owner)
        {
            this.owner = owner;
        }

        private T Get<T>(string property, T fallback) => owner.inline != null && owner.inline.TryGet<IStyleValue<T>>(property, out var v) ? v.value : fallback;

        private T Inherited<T>(string property, T fallback)
        {
            for (var element = owner; element != null; element = element.hierarchy.parent)
            {
                if (element.inline != null && element.inline.TryGet<IStyleValue<T>>(property, out var v))
                    return v.value;
            }
            return fallback;
        }

        // A length set inline, in pixels (a percentage of the parent's content width), or 0.
        private float PixelLength(string property)
        {
            if (owner.inline == null || !owner.inline.TryGet<StyleLength>(property, out var v))
                return 0f;
            return LayoutPass.ToPixels(v.value, owner.hierarchy.parent != null ? owner.hierarchy.parent.layout.width : float.NaN, 0f);
        }

        private StyleFloat LengthOrKeyword(string property)
        {
            if (owner.inline == null || !owner.inline.TryGet<StyleLength>(property, out var v) || v.value.IsAuto() || v.value.IsNone())
                return StyleKeyword.None;
            return PixelLength(property);
        }

        private float InheritedLength(string property, float fallback)
        {
            for (var element = owner; element != null; element = element.hierarchy.parent)
            {
                if (element.inline != null && element.inline.TryGet<StyleLength>(property, out var v))
                    return v.value.unit == LengthUnit.Percent ? fallback * v.value.value / 100f : v.value.value;
            }
            return fallback;
        }

        private IEnumerable<T> List<T>(string property, T fallback)
        {
            var list = Get<List<T>>(property, null);
            return list != null && list.Count > 0 ? list : new List<T> { fallback };
        }

        public float left => owner.layout.x;

        public float top => owner.layout.y;

        public float width => owner.layout.width;

        public float height => owner.layout.height;

        public float right => owner.hierarchy.parent == null ? 0f : owner.hierarchy.parent.layout.width - owner.layout.xMax;

        public float bottom => owner.hierarchy.parent == null ? 0f : owner.hierarchy.parent.layout.height - owner.layout.yMax;

        public StyleFloat minWidth => LengthOrKeyword("minWidth");

        public StyleFloat minHeight => LengthOrKeyword("minHeight");

        public StyleFloat maxWidth => LengthOrKeyword("maxWidth");

        public StyleFloat maxHeight => LengthOrKeyword("maxHeight");

        public StyleFloat flexBasis => LengthOrKeyword("flexBasis");

        public float marginLeft => PixelLength("marginLeft");

        public float paddingLeft => PixelLength("paddingLeft");

        public float marginTop => PixelLength("marginTop");

        public float paddingTop => PixelLength("paddingTop");

        public float marginRight => PixelLength("marginRight");

        public float paddingRight => PixelLength("paddingRight");

        public float marginBottom => PixelLength("marginBottom");

        public float paddingBottom => PixelLength("paddingBottom");

        public float borderTopLeftRadius => PixelLength("borderTopLeftRadius");

        public float borderTopRightRadius => PixelLength("borderTopRightRadius");

        public float borderBottomLeftRadius => PixelLength("borderBottomLeftRadius");

        public float borderBottomRightRadius => PixelLength("borderBottomRightRadius");

        public float fontSize => InheritedLength("fontSize", 12f);

        public float letterSpacing => InheritedLength("letterSpacing", 0f);

        public float wordSpacing => InheritedLength("wordSpacing", 0f);

        public float borderLeftWidth => Get<float>("borderLeftWidth", 0f);

        public Color borderLeftColor => Get<Color>("borderLeftColor", Color.clear);

        public float borderTopWidth => Get<float>("borderTopWidth", 0f);

        public Color borderTopColor => Get<Color>("borderTopColor", Color.clear);

        public float borderRightWidth => Get<float>("borderRightWidth", 0f);

        public Color borderRightColor => Get<Color>("borderRightColor", Color.clear);

        public float borderBottomWidth => Get<float>("borderBottomWidth", 0f);

        public Color borderBottomColor => Get<Color>("borderBottomColor", Color.clear);

        public float opacity => Get<float>("opacity", 1f);

        public float flexGrow => Get<float>("flexGrow", 0f);

        public float flexShrink => Get<float>("flexShrink", 1f);

        public Color color => Inherited("color", Color.black);

        public Color backgroundColor => Get<Color>("backgroundColor", Color.clear);

        public Color unityBackgroundImageTintColor => Get<Color>("unityBackgroundImageTintColor", Color.white);

        public DisplayStyle display => Get<DisplayStyle>("display", DisplayStyle.Flex);

        public Visibility visibility => Inherited("visibility", Visibility.Visible);

        public Position position => Get<Position>("position", Position.Relative);

        public FlexDirection flexDirection => Get<FlexDirection>("flexDirection", FlexDirection.Column);

        public Wrap flexWrap => Get<Wrap>("flexWrap", Wrap.NoWrap);

        public Align alignItems => Get<Align>("alignItems", Align.Stretch);

        public Align alignSelf => Get<Align>("alignSelf", Align.Auto);

        public Align alignContent => Get<Align>("alignContent", Align.FlexStart);

        public Justify justifyContent => Get<Justify>("justifyContent", Justify.FlexStart);

        public Overflow overflow => Get<Overflow>("overflow", Overflow.Visible);

        public WhiteSpace whiteSpace => Inherited("whiteSpace", WhiteSpace.Normal);

        public TextOverflow textOverflow => Get<TextOverflow>("textOverflow", TextOverflow.Clip);

        public TextAnchor unityTextAlign => Inherited("unityTextAlign", TextAnchor.UpperLeft);

        public Background backgroundImage => Get<Background>("backgroundImage", default);

        public BackgroundSize backgroundSize => Get<BackgroundSize>("backgroundSize", new BackgroundSize(Length.Auto(), Length.Auto()));

        public Translate translate => Get<Translate>("translate", Translate.None());

        public Rotate rotate => Get<Rotate>("rotate", Rotate.None());

        public Scale scale => Get<Scale>("scale", Scale.None());

        public IEnumerable<TimeValue> transitionDuration => List("transitionDuration", new TimeValue(0f));

        public IEnumerable<TimeValue> transitionDelay => List("transitionDelay", new TimeValue(0f));

        public IEnumerable<StylePropertyName> transitionProperty => List("transitionProperty", new StylePropertyName("all"));

        public IEnumerable<EasingFunction> transitionTimingFunction => List("transitionTimingFunction", new EasingFunction(EasingMode.Ease));
    }
}
