// Stand-in for UnityEngine.UIElements.UQueryBuilder<T> (the engine's UI Toolkit): a query over an element's tree (the element
// itself included), in tree order: parts filtered by type, name, classes and predicates, each later part looking among the
// descendants (or children) of the earlier part's matches.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.UIElements
{
    public struct UQueryBuilder<T> where T : VisualElement
    {
        private readonly VisualElement root;
        private readonly UQueryPart[] parts;

        public UQueryBuilder(VisualElement visualElement)
        {
            root = visualElement;
            parts = new[] { new UQueryPart { Type = typeof(T) } };
        }

        private UQueryBuilder(VisualElement root, UQueryPart[] parts)
        {
            this.root = root;
            this.parts = parts;
        }

        private UQueryBuilder<TNew> With<TNew>(Action<UQueryPart> change, bool newUQueryPart = false, bool childrenOnly = false) where TNew : VisualElement
        {
            var copy = parts.Select(p => p.Copy()).ToList();
            if (newUQueryPart)
                copy.Add(new UQueryPart { ChildrenOnly = childrenOnly });
            change(copy[copy.Count - 1]);
            return new UQueryBuilder<TNew>(root, copy.ToArray());
        }

        private static void AddFilters(UQueryPart part, string name, string[] classNames)
        {
            if (name != null)
                part.Name = name;
            if (classNames != null)
                part.Classes.AddRange(classNames.Where(c => c != null));
        }

        public UQueryBuilder<T> Class(string classname) => With<T>(p => p.Classes.Add(classname));

        public UQueryBuilder<T> Name(string id) => With<T>(p => p.Name = id);

        public UQueryBuilder<T2> Descendents<T2>(string name = null, params string[] classNames) where T2 : VisualElement =>
            With<T2>(p => { p.Type = typeof(T2); AddFilters(p, name, classNames); }, true);

        public UQueryBuilder<T2> Descendents<T2>(string name = null, string classname = null) where T2 : VisualElement =>
            Descendents<T2>(name, classname == null ? null : new[] { classname });

        public UQueryBuilder<T2> Children<T2>(string name = null, params string[] classes) where T2 : VisualElement =>
            With<T2>(p => { p.Type = typeof(T2); AddFilters(p, name, classes); }, true, true);

        public UQueryBuilder<T2> Children<T2>(string name = null, string className = null) where T2 : VisualElement =>
            Children<T2>(name, className == null ? null : new[] { className });

        public UQueryBuilder<T2> OfType<T2>(string name = null, params string[] classes) where T2 : VisualElement =>
            With<T2>(p => { p.Type = typeof(T2); AddFilters(p, name, classes); });

        public UQueryBuilder<T2> OfType<T2>(string name = null, string className = null) where T2 : VisualElement =>
            OfType<T2>(name, className == null ? null : new[] { className });

        public UQueryBuilder<T> Where(Func<T, bool> selectorPredicate) => With<T>(p => p.Predicates.Add(e => selectorPredicate((T)e)));

        /// <summary>
        /// Active here keeps elements whose class list holds the string ":active", unlike Unity,
        /// where it matches the active pseudo-state (an element being pressed), which is not a
        /// class.
        /// </summary>
        public UQueryBuilder<T> Active() => Where(e => e.ClassListContains(":active"));

        public UQueryBuilder<T> Enabled() => Where(e => e.enabledInHierarchy);

        public UQueryBuilder<T> Visible() => Where(e => e.visible);

        private List<T> Run()
        {
            var result = new List<T>();
            if (root == null)
                return result;
            var current = new List<VisualElement>();
            Collect(root, parts[0], current, true);
            for (int i = 1; i < parts.Length; i++)
            {
                var next = new List<VisualElement>();
                foreach (var match in current)
                {
                    if (parts[i].ChildrenOnly)
                    {
                        foreach (var child in match.HierarchyChildren)
                        {
                            if (parts[i].Matches(child) && !next.Contains(child))
                                next.Add(child);
                        }
                    }
                    else
                    {
                        foreach (var child in match.HierarchyChildren)
                            Collect(child, parts[i], next, true);
                    }
                }
                current = next;
            }
            foreach (var e in current)
                result.Add((T)e);
            return result;
        }

        private static void Collect(VisualElement element, UQueryPart part, List<VisualElement> into, bool recurse)
        {
            if (part.Matches(element) && !into.Contains(element))
                into.Add(element);
            if (!recurse)
                return;
            foreach (var child in element.HierarchyChildren.ToArray())
                Collect(child, part, into, true);
        }

        /// <summary>
        /// Build runs the query at once and hands its current matches to the state, unlike Unity,
        /// where the state keeps the rules and runs them again each time it is used.
        /// </summary>
        public UQueryState<T> Build() => new UQueryState<T>(Run());

        public T First() => Run().FirstOrDefault();

        public T Last() => Run().LastOrDefault();

        public T AtIndex(int index)
        {
            var list = Run();
            return index >= 0 && index < list.Count ? list[index] : null;
        }

        public List<T> ToList() => Run();

        public void ToList(List<T> results) => results.AddRange(Run());

        public void ForEach(Action<T> funcCall)
        {
            foreach (var e in Run())
                funcCall(e);
        }

        public List<T2> ForEach<T2>(Func<T, T2> funcCall) => Run().Select(funcCall).ToList();
    }
}
