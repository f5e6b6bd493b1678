using System;
using System.Collections.Generic;
using System.Linq;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Common.Navigation
{
    /// <summary>
    /// Thrown when the navigation is changed at a time it may not be; nothing shown here throws it.
    /// </summary>
    public class NavigationAccessException : Exception
    {
        public NavigationAccessException() : base("Navigation error, you can't modify the navigation at this time.")
        {
        }
    }

    /// <summary>
    /// Make developer sets the navigation of a screen properly.
    ///
    /// The nav targets it self will be set after the developer has done setup the entire screen
    ///
    /// Since we does not want this developer API class to be call passing in the <see cref="UI_Screen"/>,
    /// we use extension method to handle the calls between the developer using this API and internal API on <see cref="UITKScreen"/>
    /// </summary>
    public static class UitkNavigationExtensions
    {
        public static NavigationSetupHelper Navigation(this VisualElement me, INavigationSetup screenNavigation)
        {
            return new NavigationSetupHelper(screenNavigation, me); // Let the navigation know that this element is handled by me (the widget hosting it)
        }

        public static NavigationSetupHelper Navigation(this UitkTemplateScript me, INavigationSetup screenNavigation)
        {
            // A null script gives a null root, which makes the helper constructor throw
            // ArgumentNullException rather than a NullReferenceException here.
            return new NavigationSetupHelper(screenNavigation, me?.Root); // Let the navigation know that this element is handled by me (the widget hosting it)
        }

        /// <summary>
        /// Builds a OneOf target, so either side is an acceptable move; Then builds an ordered
        /// Priorities target instead.
        /// </summary>
        public static UitkNavigation.NavTarget Or(this VisualElement left, UitkNavigation.NavTarget right)
        {
            return UitkNavigation.NavTarget.OneOf(left, right);
        }

        public static UitkNavigation.NavTarget Or(this UitkTemplateScript left, UitkNavigation.NavTarget right)
        {
            return UitkNavigation.NavTarget.OneOf(left, right);
        }

        public static UitkNavigation.NavTarget Or(this UitkNavigation.NavTarget left, UitkNavigation.NavTarget right)
        {
            return UitkNavigation.NavTarget.OneOf(left, right);
        }

        public static UitkNavigation.NavTarget Then(this VisualElement left, UitkNavigation.NavTarget right)
        {
            return UitkNavigation.NavTarget.Priorities(left, right);
        }

        public static UitkNavigation.NavTarget Then(this UitkTemplateScript left, UitkNavigation.NavTarget right)
        {
            return UitkNavigation.NavTarget.Priorities(left, right);
        }

        public static UitkNavigation.NavTarget Then(this UitkNavigation.NavTarget left, UitkNavigation.NavTarget right)
        {
            return UitkNavigation.NavTarget.Priorities(left, right);
        }

        public static UitkNavigation.NavTarget AsTargetOptions(this IEnumerable<VisualElement> items)
        {
            // Each element is wrapped in its own NavTarget before combining; an empty sequence
            // gives OneOf with no options.
            return UitkNavigation.NavTarget.OneOf(items.Select(x => new UitkNavigation.NavTarget(x)).ToArray());
        }

        public static UitkNavigation.NavTarget AsTargetOptions(this IEnumerable<UitkTemplateScript> items)
        {
            // The roots are taken without a null check, so a null script in the sequence throws
            // here.
            return AsTargetOptions(items.Select(x => x.Root).ToArray());
        }

        public static UitkNavigation.NavTarget AsTargetOptions(this IEnumerable<UitkNavigation.NavTarget> items)
        {
            return UitkNavigation.NavTarget.OneOf(items.ToArray());
        }
        
        public static UitkNavigation.NavTarget AsTargetPriorities(this IEnumerable<VisualElement> items)
        {
            return UitkNavigation.NavTarget.Priorities(items.Select(x => new UitkNavigation.NavTarget(x)).ToArray());
        }
        
        public static UitkNavigation.NavTarget AsTargetPriorities(this IEnumerable<UitkTemplateScript> items)
        {
            return AsTargetPriorities(items.Select(x => x.Root).ToArray());
        }
        
        public static UitkNavigation.NavTarget AsTargetPriorities(this IEnumerable<UitkNavigation.NavTarget> items)
        {
            return UitkNavigation.NavTarget.Priorities(items.ToArray());
        }

        /// <summary>
        /// Params helpers for writing a target inline inside Up/Down/Left/Right calls without
        /// building a collection first.
        /// </summary>
        public static UitkNavigation.NavTarget TargetOptions(params VisualElement[] items)
        {
            return UitkNavigation.NavTarget.OneOf(items.Select(x => new UitkNavigation.NavTarget(x)).ToArray());
        }

        public static UitkNavigation.NavTarget TargetOptions(params UitkTemplateScript[] items)
        {
            return TargetOptions(items.Select(x => x.Root).ToArray());
        }

        public static UitkNavigation.NavTarget TargetPriorities(params VisualElement[] items)
        {
            return UitkNavigation.NavTarget.Priorities(items.Select(x => new UitkNavigation.NavTarget(x)).ToArray());
        }
        
        public static UitkNavigation.NavTarget TargetPriorities(params UitkTemplateScript[] items)
        {
            return TargetPriorities(items.Select(x => x.Root).ToArray());
        }

        public class NavigationSetupHelper
        {
            private readonly INavigationSetup screenNavigation;
            private readonly VisualElement element;

            /// <summary>
            /// Fields are assigned before the null check, so a null element throws before the
            /// screen is told to handle anything.
            /// </summary>
            public NavigationSetupHelper(INavigationSetup screenNavigation, VisualElement element)
            {
                this.screenNavigation = screenNavigation;
                this.element = element;

                if (element == null)
                {
                    throw new ArgumentNullException(nameof(element), "Element for navigation setup cannot be null."); 
                }
                
                // Registering the element with the screen happens on construction, so just calling
                // Navigation(...) marks the element as handled even if no direction is ever set.
                screenNavigation.HandleElement(element);
            }
            
            /// <summary>
            /// Setup nav instructions for when the up key is pressed
            /// </summary>
            /// <param name="priorities"></param>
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
            /// Empty or null input, or targets that are all empty, store NavTarget.Empty for that
            /// direction instead of leaving it unset. Several targets are stored as one Priorities
            /// target, tried in the order given.
            /// </summary>
            private void SetInstruction(UitkNavigation.NavTarget[] priorities, NavigationMoveEvent.Direction direction)
            {
                if (priorities == null || priorities.Length == 0 || priorities.All(x => x.IsEmpty))
                {
                    screenNavigation.SetNavInstruction(element, direction, UitkNavigation.NavTarget.Empty);
                    return;
                }
                
                // UI_Navigation messages are written in a way that if you send in one target it means "OR",
                // and thus optimized so that it does not need to wrap single target in an option.
                if ( priorities.Length == 1)
                {
                    screenNavigation.SetNavInstruction(element, direction, priorities[0]);
                    return;
                }
                
                screenNavigation.SetNavInstruction(element, direction, UitkNavigation.NavTarget.Priorities(priorities));
            }
        }
    }
}
