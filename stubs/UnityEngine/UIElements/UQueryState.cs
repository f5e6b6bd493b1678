// Stand-in for UnityEngine.UIElements.UQueryState<T> (the engine's UI Toolkit): the elements a built query found.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.UIElements
{
    /// <summary>
    /// Holds a fixed list of matches; Unity's state searches the tree again on each call.
    /// </summary>
    public struct UQueryState<T> : IEnumerable<T> where T : VisualElement
    {
        private readonly List<T> matches;

        internal UQueryState(List<T> matches)
        {
            this.matches = matches;
        }

        public T First() => matches.FirstOrDefault();

        public T Last() => matches.LastOrDefault();

        public T AtIndex(int index) => index >= 0 && index < matches.Count ? matches[index] : null;

        public void ToList(List<T> results) => results.AddRange(matches);

        public List<T> ToList() => new List<T>(matches);

        public void ForEach(Action<T> funcCall)
        {
            foreach (var e in matches)
                funcCall(e);
        }

        public IEnumerator<T> GetEnumerator() => matches.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
