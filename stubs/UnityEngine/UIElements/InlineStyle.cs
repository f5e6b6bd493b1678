// Stand-in for the inline style of an element (internal to the engine) (the engine's UI Toolkit): the values set through VisualElement.style; each change is handed to the element (layout, transitions).
using System.Collections.Generic;

namespace UnityEngine.UIElements
{
    internal sealed class InlineStyle : IStyle
    {
        private readonly VisualElement owner;
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public InlineStyle(VisualElement owner)
        {
            this.owner = owner;
        }

        // The value set inline, if any.
        public bool TryGet<T>(string property, out T value)
        {
            if (values.TryGetValue(property, out var v) && v is T typed)
            {
                value = typed;
                return true;
            }
            value = default;
            return false;
        }

        private void Set<T>(string property, T value, StyleKeyword keyword)
        {
            values.TryGetValue(property, out var old);
            if (keyword == StyleKeyword.Null)
            {
                if (!values.Remove(property))
                    return;
            }
            else
            {
                if (old != null && old.Equals(value))
                    return;
                values[property] = value;
            }
            owner.OnInlineStyleChanged(property);
        }

        public StyleLength left
        {
            get => values.TryGetValue("left", out var v) ? (StyleLength)v : StyleKeyword.Null;
            set => Set("left", value, value.keyword);
        }

        public StyleLength top
        {
            get => values.TryGetValue("top", out var v) ? (StyleLength)v : StyleKeyword.Null;
            set => Set("top", value, value.keyword);
        }

        public StyleLength right
        {
            get => values.TryGetValue("right", out var v) ? (StyleLength)v : StyleKeyword.Null;
            set => Set("right", value, value.keyword);
        }

        public StyleLength bottom
        {
            get => values.TryGetValue("bottom", out var v) ? (StyleLength)v : StyleKeyword.Null;
            set => Set("bottom", value, value.keyword);
        }

        public StyleLength width
        {
            get => values.TryGetValue("width", out var v) ? (StyleLength)v : StyleKeyword.Null;
            set => Set("width", value, value.keyword);
        }

        public StyleLength height
        {
            get => values.TryGetValue("height", out var v) ? (StyleLength)v : StyleKeyword.Null;
            set => Set("height", value, value.keyword);
        }

        public StyleLength minWidth
        {
            get => values.TryGetValue("minWidth", out var v) ? (StyleLength)v : StyleKeyword.Null;
            set => Set("minWidth", value, value.keyword);
        }

        public StyleLength minHeight
        {
            get => values.TryGetValue("minHeight", out var v) ? (StyleLength)v : StyleKeyword.Null;
            set => Set("minHeight", value, value.keyword);
        }

        public StyleLength maxWidth
        {
            get => values.TryGetValue("maxWidth", out var v) ? (StyleLength)v : StyleKeyword.Null;
            set => Set("maxWidth", value, value.keyword);
        }

        public StyleLength maxHeight
        {
            get => values.TryGetValue("maxHeight", out var v) ? (StyleLength)v : StyleKeyword.Null;
            set => Set("maxHeight", value, value.keyword);
        }

        public StyleLength flexBasis
        {
            get => values.TryGetValue("flexBasis", out var v) ? (StyleLength)v : StyleKeyword.Null;
            set => Set("flexBasis", value, value.keyword);
        }

        public StyleLength marginLeft
        {
            get => values.TryGetValue("marginLeft", out var v) ? (StyleLength)v : StyleKeyword.Null;
            set => Set("marginLeft", value, value.keyword);
        }

        public StyleLength paddingLeft
        {
            get => values.TryGetValue("paddingLeft", out var v) ? (StyleLength)v : StyleKeyword.Null;
            set => Set("paddingLeft", value, value.keyword);
        }

        public StyleLength marginTop
        {
            get => values.TryGetValue("marginTop", out var v) ? (StyleLength)v : StyleKeyword.Null;
            set => Set("marginTop", value, value.keyword);
        }

        public StyleLength paddingTop
        {
            get => values.TryGetValue("paddingTop", out var v) ? (StyleLength)v : StyleKeyword.Null;
            set => Set("paddingTop", value, value.keyword);
        }

        public StyleLength marginRight
        {
            get => values.TryGetValue("marginRight", out var v) ? (StyleLength)v : StyleKeyword.Null;
            set => Set("marginRight", value, value.keyword);
        }

        public StyleLength paddingRight
        {
            get => values.TryGetValue("paddingRight", out var v) ? (StyleLength)v : StyleKeyword.Null;
            set => Set("paddingRight", value, value.keyword);
        }

        public StyleLength marginBottom
        {
            get => values.TryGetValue("marginBottom", out var v) ? (StyleLength)v : StyleKeyword.Null;
            set => Set("marginBottom", value, value.keyword);
        }

        public StyleLength paddingBottom
        {
            get => values.TryGetValue("paddingBottom", out var v) ? (StyleLength)v : StyleKeyword.Null;
            set => Set("paddingBottom", value, value.keyword);
        }

        public StyleLength borderTopLeftRadius
        {
            get => values.TryGetValue("borderTopLeftRadius", out var v) ? (StyleLength)v : StyleKeyword.Null;
            set => Set("borderTopLeftRadius", value, value.keyword);
        }

        public StyleLength borderTopRightRadius
        {
            get => values.TryGetValue("borderTopRightRadius", out var v) ? (StyleLength)v : StyleKeyword.Null;
            set => Set("borderTopRightRadius", value, value.keyword);
        }

        public StyleLength borderBottomLeftRadius
        {
            get => values.TryGetValue("borderBottomLeftRadius", out var v) ? (StyleLength)v : StyleKeyword.Null;
            set => Set("borderBottomLeftRadius", value, value.keyword);
        }

        public StyleLength borderBottomRightRadius
        {
            get => values.TryGetValue("borderBottomRightRadius", out var v) ? (StyleLength)v : StyleKeyword.Null;
            set => Set("borderBottomRightRadius", value, value.keyword);
        }

        public StyleLength fontSize
        {
            get => values.TryGetValue("fontSize", out var v) ? (StyleLength)v : StyleKeyword.Null;
            set => Set("fontSize", value, value.keyword);
        }

        public StyleLength letterSpacing
        {
            get => values.TryGetValue("letterSpacing", out var v) ? (StyleLength)v : StyleKeyword.Null;
            set => Set("letterSpacing", value, value.keyword);
        }

        public StyleLength wordSpacing
        {
            get => values.TryGetValue("wordSpacing", out var v) ? (StyleLength)v : StyleKeyword.Null;
            set => Set("wordSpacing", value, value.keyword);
        }

        public StyleFloat borderLeftWidth
        {
            get => values.TryGetValue("borderLeftWidth", out var v) ? (StyleFloat)v : StyleKeyword.Null;
            set => Set("borderLeftWidth", value, value.keyword);
        }

        public StyleColor borderLeftColor
        {
            get => values.TryGetValue("borderLeftColor", out var v) ? (StyleColor)v : StyleKeyword.Null;
            set => Set("borderLeftColor", value, value.keyword);
        }

        public StyleFloat borderTopWidth
        {
            get => values.TryGetValue("borderTopWidth", out var v) ? (StyleFloat)v : StyleKeyword.Null;
            set => Set("borderTopWidth", value, value.keyword);
        }

        public StyleColor borderTopColor
        {
            get => values.TryGetValue("borderTopColor", out var v) ? (StyleColor)v : StyleKeyword.Null;
            set => Set("borderTopColor", value, value.keyword);
        }

        public StyleFloat borderRightWidth
        {
            get => values.TryGetValue("borderRightWidth", out var v) ? (StyleFloat)v : StyleKeyword.Null;
            set => Set("borderRightWidth", value, value.keyword);
        }

        public StyleColor borderRightColor
        {
            get => values.TryGetValue("borderRightColor", out var v) ? (StyleColor)v : StyleKeyword.Null;
            set => Set("borderRightColor", value, value.keyword);
        }

        public StyleFloat borderBottomWidth
        {
            get => values.TryGetValue("borderBottomWidth", out var v) ? (StyleFloat)v : StyleKeyword.Null;
            set => Set("borderBottomWidth", value, value.keyword);
        }

        public StyleColor borderBottomColor
        {
            get => values.TryGetValue("borderBottomColor", out var v) ? (StyleColor)v : StyleKeyword.Null;
            set => Set("borderBottomColor", value, value.keyword);
        }

        public StyleFloat opacity
        {
            get => values.TryGetValue("opacity", out var v) ? (StyleFloat)v : StyleKeyword.Null;
            set => Set("opacity", value, value.keyword);
        }

        public StyleFloat flexGrow
        {
            get => values.TryGetValue("flexGrow", out var v) ? (StyleFloat)v : StyleKeyword.Null;
            set => Set("flexGrow", value, value.keyword);
        }

        public StyleFloat flexShrink
        {
            get => values.TryGetValue("flexShrink", out var v) ? (StyleFloat)v : StyleKeyword.Null;
            set => Set("flexShrink", value, value.keyword);
        }

        public StyleColor color
        {
            get => values.TryGetValue("color", out var v) ? (StyleColor)v : StyleKeyword.Null;
            set => Set("color", value, value.keyword);
        }

        public StyleColor backgroundColor
        {
            get => values.TryGetValue("backgroundColor", out var v) ? (StyleColor)v : StyleKeyword.Null;
            set => Set("backgroundColor", value, value.keyword);
        }

        public StyleColor unityBackgroundImageTintColor
        {
            get => values.TryGetValue("unityBackgroundImageTintColor", out var v) ? (StyleColor)v : StyleKeyword.Null;
            set => Set("unityBackgroundImageTintColor", value, value.keyword);
        }

        public StyleEnum<DisplayStyle> display
        {
            get => values.TryGetValue("display", out var v) ? (StyleEnum<DisplayStyle>)v : StyleKeyword.Null;
            set => Set("display", value, value.keyword);
        }

        public StyleEnum<Visibility> visibility
        {
            get => values.TryGetValue("visibility", out var v) ? (StyleEnum<Visibility>)v : StyleKeyword.Null;
            set => Set("visibility", value, value.keyword);
        }

        public StyleEnum<Position> position
        {
            get => values.TryGetValue("position", out var v) ? (StyleEnum<Position>)v : StyleKeyword.Null;
            set => Set("position", value, value.keyword);
        }

        public StyleEnum<FlexDirection> flexDirection
        {
            get => values.TryGetValue("flexDirection", out var v) ? (StyleEnum<FlexDirection>)v : StyleKeyword.Null;
            set => Set("flexDirection", value, value.keyword);
        }

        public StyleEnum<Wrap> flexWrap
        {
            get => values.TryGetValue("flexWrap", out var v) ? (StyleEnum<Wrap>)v : StyleKeyword.Null;
            set => Set("flexWrap", value, value.keyword);
        }

        public StyleEnum<Align> alignItems
        {
            get => values.TryGetValue("alignItems", out var v) ? (StyleEnum<Align>)v : StyleKeyword.Null;
            set => Set("alignItems", value, value.keyword);
        }

        public StyleEnum<Align> alignSelf
        {
            get => values.TryGetValue("alignSelf", out var v) ? (StyleEnum<Align>)v : StyleKeyword.Null;
            set => Set("alignSelf", value, value.keyword);
        }

        public StyleEnum<Align> alignContent
        {
            get => values.TryGetValue("alignContent", out var v) ? (StyleEnum<Align>)v : StyleKeyword.Null;
            set => Set("alignContent", value, value.keyword);
        }

        public StyleEnum<Justify> justifyContent
        {
            get => values.TryGetValue("justifyContent", out var v) ? (StyleEnum<Justify>)v : StyleKeyword.Null;
            set => Set("justifyContent", value, value.keyword);
        }

        public StyleEnum<Overflow> overflow
        {
            get => values.TryGetValue("overflow", out var v) ? (StyleEnum<Overflow>)v : StyleKeyword.Null;
            set => Set("overflow", value, value.keyword);
        }

        public StyleEnum<WhiteSpace> whiteSpace
        {
            get => values.TryGetValue("whiteSpace", out var v) ? (StyleEnum<WhiteSpace>)v : StyleKeyword.Null;
            set => Set("whiteSpace", value, value.keyword);
        }

        public StyleEnum<TextOverflow> textOverflow
        {
            get => values.TryGetValue("textOverflow", out var v) ? (StyleEnum<TextOverflow>)v : StyleKeyword.Null;
            set => Set("textOverflow", value, value.keyword);
        }

        public StyleEnum<TextAnchor> unityTextAlign
        {
            get => values.TryGetValue("unityTextAlign", out var v) ? (StyleEnum<TextAnchor>)v : StyleKeyword.Null;
            set => Set("unityTextAlign", value, value.keyword);
        }

        public StyleBackground backgroundImage
        {
            get => values.TryGetValue("backgroundImage", out var v) ? (StyleBackground)v : StyleKeyword.Null;
            set => Set("backgroundImage", value, value.keyword);
        }

        public StyleBackgroundSize backgroundSize
        {
            get => values.TryGetValue("backgroundSize", out var v) ? (StyleBackgroundSize)v : StyleKeyword.Null;
            set => Set("backgroundSize", value, value.keyword);
        }

        public StyleTranslate translate
        {
            get => values.TryGetValue("translate", out var v) ? (StyleTranslate)v : StyleKeyword.Null;
            set => Set("translate", value, value.keyword);
        }

        public StyleRotate rotate
        {
            get => values.TryGetValue("rotate", out var v) ? (StyleRotate)v : StyleKeyword.Null;
            set => Set("rotate", value, value.keyword);
        }

        public StyleScale scale
        {
            get => values.TryGetValue("scale", out var v) ? (StyleScale)v : StyleKeyword.Null;
            set => Set("scale", value, value.keyword);
        }

        public StyleList<TimeValue> transitionDuration
        {
            get => values.TryGetValue("transitionDuration", out var v) ? (StyleList<TimeValue>)v : StyleKeyword.Null;
            set => Set("transitionDuration", value, value.keyword);
        }

        public StyleList<TimeValue> transitionDelay
        {
            get => values.TryGetValue("transitionDelay", out var v) ? (StyleList<TimeValue>)v : StyleKeyword.Null;
            set => Set("transitionDelay", value, value.keyword);
        }

        public StyleList<StylePropertyName> transitionProperty
        {
            get => values.TryGetValue("transitionProperty", out var v) ? (StyleList<StylePropertyName>)v : StyleKeyword.Null;
            set => Set("transitionProperty", value, value.keyword);
        }

        public StyleList<EasingFunction> transitionTimingFunction
        {
            get => values.TryGetValue("transitionTimingFunction", out var v) ? (StyleList<EasingFunction>)v : StyleKeyword.Null;
            set => Set("transitionTimingFunction", value, value.keyword);
        }
    }
}
