/*
 * Filters the garage's part tiles through toggle buttons. Each added button carries a predicate on
 * PartTile, and selecting the button adds that predicate to an active set. SatisfiesFilters
 * requires every predicate in that set to pass, and FiltersChanged fires on each change. A single
 * button sits inline; from the second one on, all buttons move into a container inside an overlay
 * that the toggleFilters button opens and closes. Opening the overlay moves toggleFilters into a
 * background layer near the document root and pins it at its old world position; closing moves it
 * back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Sydenor.Backend.Translation;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Common.Navigation;
using Sydenor.UI.UIToolkit.Garage.Tiles;
using PeldaRia.Utils;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Garage.Content {
	[UxmlElement]
	public partial class ContentFilter : VisualElement {
		/// <summary>
		/// Overlay layer that holds filtersContainer and, while open, toggleFilters; it is hidden
		/// through the "hidden" class and attached to the root only when the overlay first opens.
		/// </summary>
		private readonly VisualElement background;
		private readonly VisualElement filtersContainer;
		private readonly ToggleButton toggleFilters;
		private readonly List<ToggleButton> filterToggles = new();
		/// <summary>
		/// Predicates of the currently selected filter buttons; an empty list lets every tile
		/// through.
		/// </summary>
		private readonly List<Func<PartTile, bool>> filters = new();

		/// <summary>
		/// Set after the background has been inserted under the root, so later openings don't
		/// search for the root or insert it again.
		/// </summary>
		private bool rootFound;
		/// <summary>
		/// World bounds of toggleFilters taken just before it is reparented, so LayoutContainer can
		/// place it and the container in root space.
		/// </summary>
		private Rect wB;

		public Action OverlayToggled;
		public Action FiltersChanged;

		public bool OverlayDisplayed => !background.ClassListContains("hidden");

		public StyleSheet StyleSheet {
			set {
				background.styleSheets.Add(value);
				filtersContainer.styleSheets.Add(value);
			}
		}

		public ContentFilter() {
			background = new VisualElement();
			// Deselecting runs ToggleFilters(false) through SelectionChanged, so a click outside
			// the buttons closes the overlay.
			background.Clicked(() => { toggleFilters.Selected = false; });
			background.AddToClassList("overlay");
			background.AddToClassList("hidden");

			filtersContainer = new VisualElement();
			filtersContainer.AddToClassList("filtersContainer");

			toggleFilters = new ToggleButton();
			toggleFilters.AddToClassList("alternative");
			toggleFilters.AddToClassList("small");
			toggleFilters.SelectionChanged = ToggleFilters;
			Add(toggleFilters);
			
			background.Add(filtersContainer);
			
			// Both stay hidden until UpdateDisplay counts at least two filter buttons.
			filtersContainer.SetDisplay(false);
			toggleFilters.SetDisplay(false);
		}

		private void ToggleFilters(bool show) {
			// Walks up to the element with the UI document root class, or to the topmost ancestor
			// if no element has that class.
			if (show && !rootFound) {
				var root = (VisualElement) this;
				while (root.parent != null) {
					root = root.parent;
					if (root.ClassListContains("unity-ui-document__root")) {
						break;
					}
				}

				// Makes the background the root's second child, so it draws above the first child
				// and below any later ones; an empty root simply receives it.
				if (1 > root.childCount) {
					root.Add(background);
				}
				else {
					root.Insert(1, background);
				}

				rootFound = true;
			}

			if (show) {
				// Read before moving the button, because its world bounds change once it sits
				// under the background.
				wB = toggleFilters.worldBound;
				background.Add(toggleFilters);
				// The delay gives layout a pass, so LayoutContainer can read the container's
				// resolved height and width.
				schedule.Execute(LayoutContainer).StartingIn(20);
			}
			else {
				// Back in its inline slot, the button loses the absolute position set by
				// LayoutContainer once the delay ends.
				Add(toggleFilters);
				schedule.Execute(() => {
					toggleFilters.style.position = Position.Relative;
					toggleFilters.style.top = new StyleLength(StyleKeyword.Auto);
					toggleFilters.style.left = new StyleLength(StyleKeyword.Auto);
				}).StartingIn(20);
			}

			background.EnableInClassList("hidden", !show);
			filtersContainer.SetDisplay(show);
			OverlayToggled?.Invoke();
		}

		/// <summary>
		/// Adding a button doesn't select it, and its handler keeps the predicate set in step with
		/// its selection.
		/// </summary>
		public void AddButton(ToggleButton button, Func<PartTile, bool> filterFunction) {
			button.Selected = false;
			button.AddToClassList("alternative");
			button.AddToClassList("small");
			// Selecting a radio button deselects the other selected radio buttons, and their own
			// handlers then drop their predicates. Buttons that aren't radio buttons are never
			// affected.
			button.SelectionChanged += selected => {
				ToggleFilterFunction(filterFunction, selected);
				if (button.IsRadioButton && selected) {
					filterToggles.Where(ft => ft.IsRadioButton && ft.Selected && ft != button).ForEach(ft => { ft.Selected = false; });
				}
			};

			// The first button goes inline. The second moves the first into the container and
			// joins it there, and every later button goes straight into the container.
			switch (filterToggles.Count) {
				case 0: Add(button); break;
				case 1: {
					filterToggles[0].RemoveFromHierarchy();
					filtersContainer.Add(filterToggles[0]);
					filtersContainer.Add(button);
					break;
				}
				default: filtersContainer.Add(button); break;
			}

			// Only the first button gets no left margin: with two buttons they have 0 and 16.
			button.style.marginLeft = filterToggles.Count == 0 ? 0 : 16;
			filterToggles.Add(button);
			UpdateDisplay();
		}

		private void ToggleFilterFunction(Func<PartTile, bool> func, bool active) {
			// Adds the predicate when it becomes active and is absent; in every other case it is
			// removed, which does nothing if it is not in the list.
			if (active && !filters.Contains(func)) {
				filters.Add(func);
			}
			else {
				filters.Remove(func);
			}

			FiltersChanged?.Invoke();
		}

		public bool SatisfiesFilters(PartTile tile) {
			return filters.IsNullOrEmpty() || filters.All(filter => filter.Invoke(tile));
		}

		public void RemoveFilters() {
			// Clearing SelectionChanged removes the AddButton handler, so taking a button out
			// doesn't fire FiltersChanged. The parent is either this element or filtersContainer.
			filterToggles.ForEach(b => {
				b.SelectionChanged = null;
				b.parent.Remove(b);
			});
			filterToggles.Clear();

			filters.Clear();

			UpdateDisplay();
		}

		private void UpdateDisplay() {
			toggleFilters.Set(I18n.Get("GarageFiltersLabel").ToUpperInvariant(), "Images/Vector/icon-filter-controls");

			// With a single button, that button is shown inline and the overlay toggle stays
			// hidden.
			var activeFilters = filterToggles.Count > 1;
			toggleFilters.SetDisplay(activeFilters);
			toggleFilters.EnableInClassList("dropDown", activeFilters);
		}

		private void LayoutContainer() {
			toggleFilters.style.position = Position.Absolute;
			toggleFilters.style.top = wB.yMin;
			toggleFilters.style.left = wB.xMin;

			// A radius of half the height gives the container rounded, pill-shaped ends.
			var radius = filtersContainer.resolvedStyle.height * 0.5f;
			filtersContainer.style.borderTopLeftRadius = radius;
			filtersContainer.style.borderTopRightRadius = radius;
			filtersContainer.style.borderBottomLeftRadius = radius;
			filtersContainer.style.borderBottomRightRadius = radius;
			
			// Puts the container 24 below the toggle, centred on it and kept at 0 or more from the
			// left. For example, xMin 100, width 80 and container width 300 give 100+40-150 = -10,
			// which becomes 0.
			filtersContainer.style.top = wB.yMax + 24;
			filtersContainer.style.left =
				Mathf.Max(wB.xMin + wB.width / 2 - filtersContainer.worldBound.width / 2, 0);
		}

		/// <summary>
		/// Needs at least one filter button, because it reads the first one. Down from the toggle
		/// goes to the first button, every button goes Up to the toggle, and the end buttons have
		/// no Left or Right neighbour. Focus then goes to the toggle.
		/// </summary>
		public void SetNavigation(INavigationSetup navigation) {
			toggleFilters.Navigation(navigation).Down(filterToggles[0]);
			for (var i = 0; i < filterToggles.Count; i++) {
				filterToggles[i].Navigation(navigation)
					.Up(toggleFilters)
					.Right(i < filterToggles.Count - 1 ? filterToggles[i + 1] : null)
					.Left(i > 0 ? filterToggles[i - 1] : null);
			}
			UitkScreen.GetScreen(panel).Focus(toggleFilters);
		}
	}
}
