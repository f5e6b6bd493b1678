/*
 * A focusable category entry made of an icon inside a background circle and a label below it. Its
 * colours follow the selected state. While the button is unselected, hover or focus shows a
 * lighter version of the selected look, and leaving restores the subtle look. SetLayout changes
 * vertical margins and label visibility according to the MenuView layouts.
 */
using Sydenor.UI.Common.Consts;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Garage.Menu {
	[UxmlElement]
	public partial class MenuButton : VisualElement {
		private readonly Label label;
		private readonly VisualElement iconBackground;
		private readonly Image icon;

		/// <summary>
		/// Starts at Default, the enum's first value, and SetLayout ignores a request for the
		/// layout already stored.
		/// </summary>
		private MenuView.ButtonLayout buttonLayout;
		private bool selected;

		public MenuButton() {
			this.AddToClassList("menuButton");
			this.AddToClassList("custom-cursor--pointer");
	        // Lets keyboard or gamepad navigation focus the button, which raises the focus events
	        // that reuse the hover handlers.
	        focusable = true;
			iconBackground = new VisualElement();
			iconBackground.AddToClassList("menuButtonIconBackground", "navigation-focus-target");

			icon = new Image();
			icon.AddToClassList("menuButtonIcon");

			Add(iconBackground);
			iconBackground.Add(icon);

			label = new Label();
			label.AddToClassList("bold18");
			label.AddToClassList("subtle");
			Add(label);

			RegisterCallback<MouseEnterEvent>(MouseEnter);
			RegisterCallback<MouseLeaveEvent>(MouseLeave);
			// The handlers take object, so one method serves both the mouse events and the focus
			// events.
			RegisterCallback<FocusInEvent>(MouseEnter);
			RegisterCallback<FocusOutEvent>(MouseLeave);

			UpdateSelected();
			SetLayout(buttonLayout);
		}

		public void Set(string title, string iconPath, MenuView.ButtonLayout buttonLayout) {
			label.text = title;
	        icon.vectorImage = Resources.Load<VectorImage>(iconPath);
			SetLayout(buttonLayout);
		}

		/// <summary>
		/// Returns early when the state is unchanged, so the colours are not reapplied.
		/// </summary>
		public void SetSelected(bool selected) {
			if (this.selected == selected) {
				return;
			}
			this.selected = selected;
			UpdateSelected();
		}

		public void SetLayout(MenuView.ButtonLayout layout) {
			// Because the field starts at Default, a first request for Default changes nothing and
			// leaves margins and label display to the stylesheets.
			if (buttonLayout == layout) {
				return;
			}

			buttonLayout = layout;

			switch (layout) {
				case MenuView.ButtonLayout.Default:
					style.marginTop = 10;
					style.marginBottom = 10;
	                label.style.display = DisplayStyle.Flex;
					break;
				case MenuView.ButtonLayout.NoMargin:
					style.marginTop = 0;
					style.marginBottom = 0;
	                label.style.display = DisplayStyle.Flex;
					break;
				case MenuView.ButtonLayout.NoLabel:
					style.marginTop = 0;
					style.marginBottom = 0;
	                label.style.display = DisplayStyle.None;
					break;
			}
		}

		private void UpdateSelected() {
	        // Selected: default text, white circle and on-colour icon; unselected: subtle text,
	        // clear circle and inactive icon.
	        label.style.color = selected ? Colors.Design3.Text.Default : Colors.Design3.Text.Subtle;
	        iconBackground.style.backgroundColor = selected ? Colors.White : Colors.Clear;
	        icon.tintColor = selected ? Colors.Design3.Icon.OnColor : Colors.Design3.Icon.Inactive;
	    }

		private void MouseLeave(object evt) {
			// A selected button keeps its selected colours when the pointer or focus leaves.
			if (selected) {
				return;
			}

	        label.style.color = Colors.Design3.Text.Subtle;
	        iconBackground.style.backgroundColor = Colors.Clear;
	        icon.tintColor = Colors.Design3.Icon.Inactive;
		}

		private void MouseEnter(object evt) {
			if (selected) {
				return;
			}

	        label.style.color = Colors.Design3.Text.Default;
	        // The hover background is the subtle background, not the white one used for the
	        // selected state.
	        iconBackground.style.backgroundColor = Colors.Design3.Background.Subtle;
	        icon.tintColor = Colors.Design3.Icon.Active;
		}
	}
}
