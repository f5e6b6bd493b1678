/*
 * Provides a fluent way to register directional focus navigation for UI Toolkit elements. Calling
 * Navigation on an element registers it with a UitkNavigation and returns a helper. Its Up, Down,
 * Left and Right methods each wrap the given targets in a NavInstruction for that direction and
 * return the same helper so calls can be chained. OneOf builds targets from elements or merges
 * existing targets.
 */
using System;
using System.Linq;

using Sydenor.UI.UIToolkit.Common.Utils;

using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Common
{
    public static class UitkNavigationExtensions
    {
        public class NavigationSetupHelper
        {
            private readonly UitkNavigation screenNavigation;
            private readonly VisualElement element;

            public NavigationSetupHelper(UitkNavigation screenNavigation,
                                         VisualElement  element)
            {
                this.screenNavigation = screenNavigation;
                this.element          = element;

                // The null check comes after the field assignments but before HandleElement, so a
                // null element is never registered.
                if (element == null)
                {
                    throw new ArgumentNullException(nameof(element), "Element for navigation setup cannot be null.");
                }

                screenNavigation.HandleElement(element);
            }

            /// <summary>
            /// Targets are passed in the given order as the instruction's prioritized list.
            /// Returning this lets calls chain, as in el.Navigation(nav).Up(a).Down(b).
            /// </summary>
            public NavigationSetupHelper Up(params UitkNavigation.NavTarget[] priorities)
            {
                SetInstruction(priorities, NavigationMoveEvent.Direction.Up);
                return this;
            }

            public NavigationSetupHelper Down(params UitkNavigation.NavTarget[] priorities)
            {
                SetInstruction(priorities, NavigationMoveEvent.Direction.Down);
                return this;
            }

            public NavigationSetupHelper Left(params UitkNavigation.NavTarget[] priorities)
            {
                SetInstruction(priorities, NavigationMoveEvent.Direction.Left);
                return this;
            }

            public NavigationSetupHelper Right(params UitkNavigation.NavTarget[] priorities)
            {
                SetInstruction(priorities, NavigationMoveEvent.Direction.Right);
                return this;
            }

            /// <summary>
            /// These overloads reuse an existing instruction's targets but still create a new
            /// NavInstruction from them.
            /// </summary>
            public NavigationSetupHelper Up(UitkNavigation.NavInstruction instruction)
            {
                SetInstruction(instruction.Targets, NavigationMoveEvent.Direction.Up);
                return this;
            }

            public NavigationSetupHelper Down(UitkNavigation.NavInstruction instruction)
            {
                SetInstruction(instruction.Targets, NavigationMoveEvent.Direction.Down);
                return this;
            }

            public NavigationSetupHelper Left(UitkNavigation.NavInstruction instruction)
            {
                SetInstruction(instruction.Targets, NavigationMoveEvent.Direction.Left);
                return this;
            }

            public NavigationSetupHelper Right(UitkNavigation.NavInstruction instruction)
            {
                SetInstruction(instruction.Targets, NavigationMoveEvent.Direction.Right);
                return this;
            }

            private void SetInstruction(UitkNavigation.NavTarget[] prioritizedTargets,
                                        NavigationMoveEvent.Direction direction)
            {
                screenNavigation.SetNavInstruction(element, direction, new UitkNavigation.NavInstruction(prioritizedTargets));
            }
        }

        /// <summary>
        /// Each call creates a new helper and registers the element again through the constructor.
        /// </summary>
        public static NavigationSetupHelper Navigation(this VisualElement    me,
                                                       UitkNavigation screenNavigation)
        {
            return new NavigationSetupHelper(screenNavigation, me);
        }

        public static UitkNavigation.NavTarget OneOf(params VisualElement[] targets)
        {
            return new UitkNavigation.NavTarget(targets);
        }

        /// <summary>
        /// Drops empty targets, flattens the rest into one element list and removes duplicates in
        /// first-seen order. For example, OneOf(OneOf(a, b), empty, OneOf(b, c)) yields a, b, c.
        /// </summary>
        public static UitkNavigation.NavTarget OneOf(params UitkNavigation.NavTarget[] targets)
        {
            return new UitkNavigation.NavTarget(
                targets
                    .Where(x => !x.IsEmpty)
                    .SelectMany(x => x.Targets)
                    .Distinct()
                    .ToArray()
            );
        }
    }
}
