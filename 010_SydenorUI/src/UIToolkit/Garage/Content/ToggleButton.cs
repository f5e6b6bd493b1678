/*
 * A Button that lays out an icon, title, secondary icon and dropdown icon in a row and flips
 * Selected on each click; every set of Selected updates the "selected" class and then notifies
 * SelectionChanged.
 */
using System;
using Sydenor.Backend.Translation;
using Sydenor.UI.UIToolkit.Common.Elements;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Garage.Content {
	[UxmlElement]
	public partial class ToggleButton : Button {
		private readonly Image icon;
		private readonly Label title;
		private readonly VisualElement secondaryIcon;
		private readonly VisualElement dropdownIcon;

		private bool selected;

		/// <summary>
		/// Invoked on every assignment of Selected, including one that doesn't change the value.
		/// </summary>
		public Action<bool> SelectionChanged;

		public ToggleButton() {
			style.flexDirection = FlexDirection.Row;

			icon = new Image();
			icon.AddToClassList("icon");

			title = new Label();
			title.AddToClassList("default");
			title.AddToClassList("bold24");

			secondaryIcon = new VisualElement();
			secondaryIcon.AddToClassList("secondaryIcon");

			dropdownIcon = new VisualElement();
			dropdownIcon.AddToClassList("dropdownIcon");

			Add(icon);
			Add(title);
			Add(secondaryIcon);
			Add(dropdownIcon);

			this.Clicked(() => Selected = !Selected);
		}

		[UxmlAttribute]
		public bool Selected {
			get => selected;
			set {
				selected = value;
				EnableInClassList("selected", selected);
				SelectionChanged?.Invoke(selected);
			}
		}

		/// <summary>
		/// ContentFilter reads this to decide which buttons deselect one another.
		/// </summary>
		public bool IsRadioButton { get; set; }

		public void Set(string text, string iconPath) {
			// Resources.Load returns null when nothing exists at the path, which leaves the icon
			// blank.
			icon.vectorImage = Resources.Load<VectorImage>(iconPath);
			title.text = text;
		}
	}
}
