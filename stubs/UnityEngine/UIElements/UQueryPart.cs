// Stand-in for a part of a UI Toolkit query (internal to the engine): the type, name, classes and predicates an element must
// match, and whether it is looked for among the children only or all descendants.
using System;
using System.Collections.Generic;

namespace UnityEngine.UIElements
{
    internal sealed class UQueryPart
    {
        public Type Type = typeof(VisualElement);
        public string Name;
        public List<string> Classes = new List<string>();
        public List<Func<VisualElement, bool>> Predicates = new List<Func<VisualElement, bool>>();
        public bool ChildrenOnly;

        public UQueryPart Copy() => new UQueryPart
        {
            Type = Type, Name = Name, Classes = new List<string>(Classes), Predicates = new List<Func<VisualElement, bool>>(Predicates),
            ChildrenOnly = ChildrenOnly
        };

        public bool Matches(VisualElement e)
        {
            if (!Type.IsInstanceOfType(e))
                return false;
            if (Name != null && e.name != Name)
                return false;
            foreach (var c in Classes)
            {
                if (!e.ClassListContains(c))
                    return false;
            }
            foreach (var p in Predicates)
            {
                if (!p(e))
                    return false;
            }
            return true;
        }
    }
}
