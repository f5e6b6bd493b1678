// Stand-in for UnityEngine.UIElements.IResolvedStyle (the engine's UI Toolkit): an element's computed style values: its layout, its inline values, or the defaults (no style sheet is read).
using System.Collections.Generic;

namespace UnityEngine.UIElements
{
    public interface IResolvedStyle
    {
        /// <summary>
        /// Only part of the engine's interface: members such as unityFont, unityFontStyleAndWeight
        /// and transformOrigin are absent here.
        /// </summary>
        float left { get; }
        float top { get; }
        float right { get; }
        float bottom { get; }
        float width { get; }
        float height { get; }
        StyleFloat minWidth { get; }
        StyleFloat minHeight { get; }
        StyleFloat maxWidth { get; }
        StyleFloat maxHeight { get; }
        StyleFloat flexBasis { get; }
        float marginLeft { get; }
        float paddingLeft { get; }
        float marginTop { get; }
        float paddingTop { get; }
        float marginRight { get; }
        float paddingRight { get; }
        float marginBottom { get; }
        float paddingBottom { get; }
        float borderTopLeftRadius { get; }
        float borderTopRightRadius { get; }
        float borderBottomLeftRadius { get; }
        float borderBottomRightRadius { get; }
        float fontSize { get; }
        float letterSpacing { get; }
        float wordSpacing { get; }
        float borderLeftWidth { get; }
        Color borderLeftColor { get; }
        float borderTopWidth { get; }
        Color borderTopColor { get; }
        float borderRightWidth { get; }
        Color borderRightColor { get; }
        float borderBottomWidth { get; }
        Color borderBottomColor { get; }
        float opacity { get; }
        float flexGrow { get; }
        float flexShrink { get; }
        Color color { get; }
        Color backgroundColor { get; }
        Color unityBackgroundImageTintColor { get; }
        DisplayStyle display { get; }
        Visibility visibility { get; }
        Position position { get; }
        FlexDirection flexDirection { get; }
        Wrap flexWrap { get; }
        Align alignItems { get; }
        Align alignSelf { get; }
        Align alignContent { get; }
        Justify justifyContent { get; }
        Overflow overflow { get; }
        WhiteSpace whiteSpace { get; }
        TextOverflow textOverflow { get; }
        TextAnchor unityTextAlign { get; }
        Background backgroundImage { get; }
        BackgroundSize backgroundSize { get; }
        Translate translate { get; }
        Rotate rotate { get; }
        Scale scale { get; }
        IEnumerable<TimeValue> transitionDuration { get; }
        IEnumerable<TimeValue> transitionDelay { get; }
        IEnumerable<StylePropertyName> transitionProperty { get; }
        IEnumerable<EasingFunction> transitionTimingFunction { get; }
    }
}
