/*
 * Shows the avatar categories that share a CategoryType as a menu of MenuButtons and marks the
 * selected one. All categories load asynchronously at construction. Buttons are created once per
 * category id, cached, and raise CategorySelected with that id on a click or navigation submit.
 * When the parent's height changes, a ButtonLayout is chosen from it and applied to every cached
 * button.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using Caliburn.Micro;
using Sydenor.Backend.Avatar;
using Sydenor.Backend.Avatar.Model;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Garage.Menu {
	public class MenuView : UitkTemplateScript {
		public enum ButtonLayout {
			Default,
			NoMargin,
			NoLabel
		}

		/// <summary>
		/// Counts cached buttons, including any cleared from the menu, not only the visible ones.
		/// </summary>
		public bool ShowingButtons => menuButtons.Count > 0;

		public Action<string> CategorySelected;

		private readonly IAvatarInfoManager avatarInfoManager;
		private readonly VisualElement menu;
		/// <summary>
		/// Buttons are keyed by category id and outlive menu.Clear, so the same instance is added
		/// again later.
		/// </summary>
		private readonly Dictionary<string, MenuButton> menuButtons = new();

		/// <summary>
		/// Empty until loading finishes; a selection made before then finds no category and clears
		/// the menu.
		/// </summary>
		private IEnumerable<AvatarCategoryData> categories = new List<AvatarCategoryData>();

		private ButtonLayout buttonLayout;

		private string selectedCategoryType = string.Empty;
		private string selectedCategoryId = string.Empty;
		
		private const string IconFrame = "Images/Vector/icon-bicycle-athletic";
		private const string IconWheels = "Images/Vector/icon-wheel";
		private const string IconJersey = "Images/Vector/icon-tshirt";
		private const string IconBibs = "Images/Vector/icon-bibs";
		private const string IconHelmet = "Images/Vector/icon-helmet";
		private const string IconShoes = "Images/Vector/icon-shoes";
		private const string IconGlasses = "Images/Vector/icon-glasses";
		private const string IconGloves = "Images/Vector/icon-gloves";
		private const string IconSocks = "Images/Vector/icon-socks";
		private const string IconWatch = "Images/Vector/icon-watch";

		public MenuView(VisualElement root) : base(root) {
			avatarInfoManager = IoC.Get<IAvatarInfoManager>();

			// The constructor doesn't wait: it returns while the categories are still loading.
			LoadCategories();

			root.RegisterCallback<GeometryChangedEvent>(GeometryChanged);
			menu = root.AssertQ("Menu");
			menu.Clear();
		}
		
		private async void LoadCategories() {
	        categories = await avatarInfoManager.GetAllAvatarCategoryAsync(CancellationToken.None);
	    }

		private void GeometryChanged(GeometryChangedEvent evt) {
			// Ignores the change until the parent exists and has a height greater than zero.
			var parentHeight = Root.parent?.resolvedStyle.height ?? 0f;
			if (parentHeight <= 0) {
				return;
			}

			var layout = GetButtonLayout(parentHeight);
			if (buttonLayout == layout) {
				return;
			}

			buttonLayout = layout;
			UpdateButtonsLayout();
		}

		private static ButtonLayout GetButtonLayout(float parentHeight) {
			ButtonLayout layout;
			// For example, a height of 1200 gives NoMargin and a height of 800 gives NoLabel.
			if (parentHeight >= 1440) {
				layout = ButtonLayout.Default;
			}
			else if (parentHeight >= 900) {
				layout = ButtonLayout.NoMargin;
			}
			else {
				layout = ButtonLayout.NoLabel;
			}

			return layout;
		}

		private void UpdateButtonsLayout() {
			foreach (var button in menuButtons.Values) {
				button.SetLayout(buttonLayout);
			}
		}

		public void SetSelectedCategory(string selectedCategoryId) {
			// Selecting the same id again returns at once without rebuilding the menu.
			if (this.selectedCategoryId == selectedCategoryId) {
				return;
			}
			this.selectedCategoryId = selectedCategoryId;

			// A null or empty id clears the menu.
			if (string.IsNullOrEmpty(selectedCategoryId)) {
				menu.Clear();
				return;
			}

			var selectedCategory = categories.FirstOrDefault(c => c.Id == selectedCategoryId);
			if (selectedCategory == null) {
				menu.Clear();
				return;
			}

			if (selectedCategoryType != selectedCategory.CategoryType) {
				menu.Clear();
			}
			else {
				selectedCategoryType = selectedCategory.CategoryType;
			}

			// Adding a button that is already a child moves it to the end, so the menu order
			// follows the categories sequence.
			var toAdd = categories.Where(c => c.CategoryType == selectedCategory.CategoryType);
			foreach (var category in toAdd) {
				var button = GetOrCreateMenuButton(category);
				button.SetSelected(category.Id == selectedCategoryId);
				menu.Add(button);
			}
		}

		private MenuButton GetOrCreateMenuButton(AvatarCategoryData category) {
			if (menuButtons.TryGetValue(category.Id, out var button)) {
				return button;
			}

			button = new MenuButton();
			// A new button takes the layout that is current when it is created, and later changes
			// reach it through UpdateButtonsLayout.
			button.Set(category.Title, GetIconPath(category), buttonLayout);
			// Each lambda captures its own category, so every button reports its own id.
			button.RegisterCallback<ClickEvent>(_ => { CategorySelected?.Invoke(category.Id); });
			button.RegisterCallback<NavigationSubmitEvent>(_ => { CategorySelected?.Invoke(category.Id); });
			menuButtons.Add(category.Id, button);

			return button;
		}

		private static string GetIconPath(AvatarCategoryData category) {
			// Any id not listed here gets a null icon path.
			return category.Id switch {
				"frame"  => IconFrame,
				"wheels" => IconWheels,
				"jersey" => IconJersey,
				"bibs"  => IconBibs,
				"helmet" => IconHelmet,
				"shoes"  => IconShoes,
				"glasses" => IconGlasses,
				"gloves" => IconGloves,
				"socks" => IconSocks,
				"watch" => IconWatch,
				_ => null,
			};
		}
	}
}
