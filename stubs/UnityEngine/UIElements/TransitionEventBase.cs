// Stand-in for UnityEngine.UIElements.TransitionEventBase (the engine's UI Toolkit): a style transition's event: the properties it animates.
using System.Collections.Generic;

namespace UnityEngine.UIElements
{
    public abstract class TransitionEventBase<T> : EventBase<T> where T : TransitionEventBase<T>, new()
    {
        public StylePropertyNameCollection stylePropertyNames { get; }
        public double elapsedTime { get; protected set; }

        protected TransitionEventBase()
        {
            stylePropertyNames = new StylePropertyNameCollection(new List<StylePropertyName>());
        }

        protected override void Init()
        {
            base.Init();
            bubbles = true;
            tricklesDown = true;
            stylePropertyNames.propertiesList?.Clear();
            elapsedTime = 0;
        }

        public static T GetPooled(StylePropertyName stylePropertyName, double elapsedTime)
        {
            var e = GetPooled();
            e.stylePropertyNames.propertiesList.Add(stylePropertyName);
            e.elapsedTime = elapsedTime;
            return e;
        }

        public bool AffectsProperty(StylePropertyName stylePropertyName) => stylePropertyNames.Contains(stylePropertyName);
    }
}
