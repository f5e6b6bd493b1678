/*
 * Makes a template's "Tile" element focusable and calls onClick on a navigation submit, or when a
 * pointer is released less than 3 units from where it was pressed. A press that moves farther than
 * that before release does not count as a click.
 */
using System;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Garage.Tiles {

	public class TileClickScript : UitkTemplateScript {
		private const float MinimumCursorMoveDistance = 3f;

		protected readonly VisualElement tile;
		private Vector3 pointerDownCursorPosition;
		private Action onClick;

		public TileClickScript(VisualElement root) : base(root) {
			tile = root.AssertQ("Tile");
			tile.focusable = true;
		}

		/// <summary>
		/// Registers the pointer and submit callbacks on every call, so Set is meant to be called
		/// once per tile.
		/// </summary>
		public void Set(Action onClick) {
			this.onClick = onClick;
			tile.RegisterCallback<PointerDownEvent>(this.PointerDown);
			tile.RegisterCallback<PointerUpEvent>(this.PointerUp);
			tile.RegisterCallback<NavigationSubmitEvent>(_ => { onClick?.Invoke(); });
		}

		private void PointerDown(PointerDownEvent evt) {
			pointerDownCursorPosition = evt.position;
		}

		private void PointerUp(PointerUpEvent evt) {
			// For example, a press at (10,10) and a release at (12,11) are about 2.24 apart, which
			// is under 3, so this counts as a click.
			if (Vector3.Distance(pointerDownCursorPosition, evt.position) < MinimumCursorMoveDistance) {
				onClick?.Invoke();
			}
		}
	}
}
