// Stand-in for UnityEngine.UIElements.IStyle (the engine's UI Toolkit): an element's inline style: each property a value or a keyword (Null: not set inline).
using System.Collections.Generic;

namespace UnityEngine.UIElements
{
    public interface IStyle
    {
        /// <summary>
        /// Only part of the engine's interface: members such as unityFont, unityFontStyleAndWeight
        /// and transformOrigin are absent here.
        /// </summary>
        StyleLength left { get; set; }
        StyleLength top { get; set; }
        StyleLength right { get; set; }
        StyleLength bottom { get; set; }
        StyleLength width { get; set; }
        StyleLength height { get; set; }
        StyleLength minWidth { get; set; }
        StyleLength minHeight { get; set; }
        StyleLength maxWidth { get; set; }
        StyleLength maxHeight { get; set; }
        StyleLength flexBasis { get; set; }
        StyleLength marginLeft { get; set; }
        StyleLength paddingLeft { get; set; }
        StyleLength marginTop { get; set; }
        StyleLength paddingTop { get; set; }
        StyleLength marginRight { get; set; }
        StyleLength paddingRight { get; set; }
        StyleLength marginBottom { get; set; }
        StyleLength paddingBottom { get; set; }
        StyleLength borderTopLeftRadius { get; set; }
        StyleLength borderTopRightRadius { get; set; }
        StyleLength borderBottomLeftRadius { get; set; }
        StyleLength borderBottomRightRadius { get; set; }
        StyleLength fontSize { get; set; }
        StyleLength letterSpacing { get; set; }
        StyleLength wordSpacing { get; set; }
        StyleFloat borderLeftWidth { get; set; }
        StyleColor borderLeftColor { get; set; }
        StyleFloat borderTopWidth { get; set; }
        StyleColor borderTopColor { get; set; }
        StyleFloat borderRightWidth { get; set; }
        StyleColor borderRightColor { get; set; }
        StyleFloat borderBottomWidth { get; set; }
        StyleColor borderBottomColor { get; set; }
        StyleFloat opacity { get; set; }
        StyleFloat flexGrow { get; set; }
        StyleFloat flexShrink { get; set; }
        StyleColor color { get; set; }
        StyleColor backgroundColor { get; set; }
        StyleColor unityBackgroundImageTintColor { get; set; }
        StyleEnum<DisplayStyle> display { get; set; }
        StyleEnum<Visibility> visibility { get; set; }
        StyleEnum<Position> position { get; set; }
        StyleEnum<FlexDirection> flexDirection { get; set; }
        StyleEnum<Wrap> flexWrap { get; set; }
        StyleEnum<Align> alignItems { get; set; }
        StyleEnum<Align> alignSelf { get; set; }
        StyleEnum<Align> alignContent { get; set; }
        StyleEnum<Justify> justifyContent { get; set; }
        StyleEnum<Overflow> overflow { get; set; }
        StyleEnum<WhiteSpace> whiteSpace { get; set; }
        StyleEnum<TextOverflow> textOverflow { get; set; }
        StyleEnum<TextAnchor> unityTextAlign { get; set; }
        StyleBackground backgroundImage { get; set; }
        StyleBackgroundSize backgroundSize { get; set; }
        StyleTranslate translate { get; set; }
        StyleRotate rotate { get; set; }
        StyleScale scale { get; set; }
        StyleList<TimeValue> transitionDuration { get; set; }
        StyleList<TimeValue> transitionDelay { get; set; }
        StyleList<StylePropertyName> transitionProperty { get; set; }
        StyleList<EasingFunction> transitionTimingFunction { get; set; }
    }
}
