/*
 * Wraps a Unity UI Selectable as a navigation node owned by a UINavigation, whose Map stores nodes
 * keyed by their UIRect. The constructor switches the Selectable to explicit navigation and then
 * settles on one of two modes. In legacy mode, Left/Right/Up/Down write Unity's selectOn links
 * directly. In directed mode, the same calls fill the per-direction Config of a
 * DirectedNavigationExt component, which is fetched or added on demand. NavBox, ModePreset and
 * SectorConfig carry setup data, and every configuration method returns the node so calls can be
 * chained.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IEVO.UI.uGUIDirectedNavigation;
using NLog;
using UnityEngine;
using UnityEngine.UI;
using PeldaRia.Logging;
using PeldaRia.UI;
using Unity.VisualScripting;
using UIRect = PeldaRia.UI.UIRect;

namespace Sydenor.UI.Common.Navigation {
	public class Node {
		private static readonly NLog.ILogger Log = SydenorLogger.GetLogger();
		/// <summary>
		/// Default directivity for every public per-direction overload. ConfigureAuto has its own
		/// default of 0, but it is private and only reached through those overloads.
		/// </summary>
		private const float DefaultDirectivity = 0.5f;
#region Fields
		/// <summary>
		/// Cache filled only by the DirectedNavigation getter. The Legacy and Enable setters touch
		/// the component only through this field, so before that getter first runs they change
		/// nothing on the component.
		/// </summary>
		private DirectedNavigationExt directedNavigation;
		/// <summary>
		/// Selects the branch in Left/Right/Up/Down(Node): Unity selectOn links when true,
		/// DirectedNavigationExt config when false.
		/// </summary>
		private bool legacy;
		/// <summary>
		/// Owner whose Map is read by Index and PushToEnd and whose screen transform is handed to
		/// the component in the constructor.
		/// </summary>
		private readonly UINavigation navigation;
#endregion
		#region Properties
		/// <summary>
		/// Selectable of node.
		/// </summary>
		public Selectable Selectable { get; private set; }

		/// <summary>
		/// Index in navigation map
		/// </summary>
		public int Index {
			// Scans Map by position and returns the first position whose entry equals the entry
			// stored under this node's Rect. If nothing matches, it logs at debug level and
			// returns -1. Each read is a linear scan.
			get {
				for (var i = 0; i < navigation.Map.Count; ++i) {
					if (navigation.Map[i] == navigation.Map[Rect]) return i;
				}

				Log.Debug("Node not found in map");

				return -1;
			}
		}

		/// <summary>
		/// In UINavigation when tab pressed to brings first item to end
		/// </summary>
		public bool TabNavigation { get; private set; }

		/// <summary>
		/// Base color, base means when element is selected current color converted to base.
		/// </summary>
		public Color BaseColor { get; private set; }

		/// <summary>
		/// Label passed to the constructor; nothing in this class reads it.
		/// </summary>
		public string Type { get; private set; }

		/// <summary>
		/// Rect transform of node. If it's destroyed it will be null.
		/// </summary>
		public UIRect Rect { get; private set; }

		/// <summary>
		/// Directed navigation component get/add to Selectable; if Legacy mode on, throws exceptions.
		/// </summary>
		public DirectedNavigationExt DirectedNavigation {
			// Fetches or adds the component on every read and refreshes the cache, so any value or
			// rect overload called in legacy mode throws here.
			get {
				if (legacy) throw new Exception("Directed navigation cannot be used when legacy mode is on.");

				directedNavigation = Selectable.GetComponent<DirectedNavigationExt>();
				if (directedNavigation == null) {
					directedNavigation = Selectable.AddComponent<DirectedNavigationExt>();
				}

				return directedNavigation;
			}
		}

		/// <summary>
		/// If node in legacy mode.
		/// </summary>
		public bool Legacy {
			get => legacy;
			// Sets the component's Active to the opposite of legacy, but only when the component
			// is already cached; otherwise only the flag changes.
			set {
				if (directedNavigation != null) directedNavigation.Active = !value;
				legacy = value;
			}
		}

		/// <summary>
		/// If navigation of node is enable. Visually can be changed, most used for buttons.
		/// But if you disable you have to enable after you are not blocking navigation system
		/// </summary>
		public bool Enable {
			get => Selectable.navigation.mode != UnityEngine.UI.Navigation.Mode.None;
			// Disabling sets mode None, which makes the getter report false. Enabling always
			// restores Explicit, not any earlier mode, and toggles the cached component's enabled
			// state when one exists.
			set {
				if (directedNavigation != null) directedNavigation.enabled = value;

				// Selectable.navigation is a struct, so it is copied, edited and assigned back;
				// editing it in place would have no effect.
				var mode = Selectable.navigation;
				mode.mode = value ? UnityEngine.UI.Navigation.Mode.Explicit : UnityEngine.UI.Navigation.Mode.None;
				Selectable.navigation = mode;
			}
		}
		#endregion

		#region Buttons
		/// <summary>
		/// Default mode preset.
		/// </summary>
		public static ModePreset ModePresetAuto => new(DirectedNavigationType.Value.PrioritizeClosestElement);

		/// <summary>
		/// Legacy mode preset.
		/// </summary>
		public static ModePreset ModePresetLegacy => new(true);
		#endregion

		#region Struct
		/// <summary>
		/// Special object for faster config.
		/// </summary>
		public class NavBox {
			/// <summary>
			/// Single-node sides and their lists are filled by the node and list constructors, and
			/// rect sides by the rect and merging constructors. Any side not given stays null.
			/// </summary>
			public Node Top { get; }

			public Node Bottom { get; }

			public Node Left { get; }

			public Node Right { get; }

			public RectTransform TopRect { get; }

			public RectTransform BottomRect { get; }

			public RectTransform LeftRect { get; }

			public RectTransform RightRect { get; }

			public List<Node> TopList { get; }

			public List<Node> BottomList { get; }

			public List<Node> LeftList { get; }

			public List<Node> RightList { get; }

			/// <summary>
			/// Constructor for null NavBox
			/// </summary>
			public NavBox() { }

			/// <summary>
			/// Constructor for all sides with same node.
			/// </summary>
			/// <param name="node">Node for all sides.</param>
			public NavBox(Node node) : this(node, node, node, node) { }

			public NavBox(Node top, Node right, Node bottom, Node left) {
				Top = top;
				Bottom = bottom;
				Left = left;
				Right = right;

				// The ternary uses Node's implicit bool conversion, so a null side gets a null
				// list rather than an empty one.
				TopList = top ? new List<Node> { top } : null;
				BottomList = bottom ? new List<Node> { bottom } : null;
				LeftList = left ? new List<Node> { left } : null;
				RightList = right ? new List<Node> { right } : null;
			}

			public NavBox(List<Node> top, List<Node> right, List<Node> bottom, List<Node> left) {
				TopList = top;
				BottomList = bottom;
				LeftList = left;
				RightList = right;

				// Each single-node side is the first list element, or null for a null or empty
				// list.
				Top = top is { Count: > 0 } ? top[0] : null;
				Bottom = bottom is { Count: > 0 } ? bottom[0] : null;
				Left = left is { Count: > 0 } ? left[0] : null;
				Right = right is { Count: > 0 } ? right[0] : null;
			}

			/// <summary>
			/// Node and list sides stay null here.
			/// </summary>
			public NavBox(RectTransform topRect, RectTransform rightRect, RectTransform bottomRect, RectTransform leftRect) {
				TopRect = topRect;
				RightRect = rightRect;
				BottomRect = bottomRect;
				LeftRect = leftRect;
			}

			public NavBox(Node top = null, Node right = null, Node bottom = null, Node left = null,
				RectTransform topRect = null, RectTransform rightRect = null,
				RectTransform bottomRect = null, RectTransform leftRect = null, NavBox box = null, List<Node> topList = null, List<Node> rightList = null, List<Node> bottomList = null, List<Node> leftList = null) {
				// Rects use Unity's overloaded !=, so a destroyed RectTransform counts as missing
				// and falls back to box. Nodes and lists below use ??, which looks only at the
				// reference.
				TopRect = topRect != null ? topRect : box?.TopRect;
				RightRect = rightRect != null ? rightRect : box?.RightRect;
				BottomRect = bottomRect != null ? bottomRect : box?.BottomRect;
				LeftRect = leftRect != null ? leftRect : box?.LeftRect;

				Top = top ?? box?.Top;
				Bottom = bottom ?? box?.Bottom;
				Left = left ?? box?.Left;
				Right = right ?? box?.Right;

				// Each side prefers the explicit list, then a one-element list of the explicit
				// node, then box's list. For example, passing only top with a box whose TopList
				// holds three nodes gives TopList = [top].
				TopList = topList ?? (top ? new List<Node> { top } : box?.TopList);
				BottomList = bottomList ?? (bottom ? new List<Node> { bottom } : box?.BottomList);
				LeftList = leftList ?? (left ? new List<Node> { left } : box?.LeftList);
				RightList = rightList ?? (right ? new List<Node> { right } : box?.RightList);
			}

			/// <summary>
			/// A null node leaves every side to box; a non-null node replaces all four nodes and
			/// all four lists, keeping only box's rects.
			/// </summary>
			public NavBox(Node node, NavBox box) : this(node, node, node, node, null, null, null, null, box, null, null, null, null) { }

		}

		/// <summary>
		/// Preset for faster UINavigation.
		/// </summary>
		public class ModePreset {
			/// <summary>
			/// Used only as the optional-parameter default of the four-direction constructor.
			/// </summary>
			private const DirectedNavigationType.Value DefaultMode = DirectedNavigationType.Value.Automatic;

			/// <summary>
			/// Leaves Legacy false and each direction at the enum's default value, not DefaultMode;
			/// the Node constructor uses this when no preset is given.
			/// </summary>
			public ModePreset() { }

			public ModePreset(bool legacy) {
				Legacy = legacy;
			}

			/// <summary>
			/// One mode for all four directions; ModePresetAuto is built this way.
			/// </summary>
			public ModePreset(DirectedNavigationType.Value mode) {
				Up = Down = Right = Left = mode;
			}

			public ModePreset(DirectedNavigationType.Value up = DefaultMode, DirectedNavigationType.Value right = DefaultMode,
				DirectedNavigationType.Value down = DefaultMode, DirectedNavigationType.Value left = DefaultMode) {
				Left = left;
				Right = right;
				Up = up;
				Down = down;
			}

			public bool Legacy { get; private set; }

			public DirectedNavigationType.Value Left { get; private set; }

			public DirectedNavigationType.Value Right { get; private set; }

			public DirectedNavigationType.Value Up { get; private set; }

			public DirectedNavigationType.Value Down { get; private set; }
		}

		/// <summary>
		/// Configuration for sector.
		/// </summary>
		public class SectorConfig {
			/// <summary>
			/// Copied into a direction's Sector config by ConfigureAuto; the angles and radius are
			/// applied only when a SectorConfig is passed.
			/// </summary>
			public float MinAngle;
			public float MaxAngle;
			public float Radius;

			public SectorConfig() { }
		}
		#endregion

		#region Constructors
		/// <summary>
		/// Builds the node and configures either legacy links or the directed-navigation component
		/// according to the preset and the Selectable's components.
		/// </summary>
		public Node(UINavigation navigation, Selectable selectable, string type = null, bool tabNavigation = true, Color? baseColor = null, ModePreset mode = null) {
			this.navigation = navigation;

			Selectable = selectable;
			Type = type;

			TabNavigation = tabNavigation;
			BaseColor = baseColor ?? UINavigation.DefaultBaseColor;
			Rect = Selectable != null ? Selectable.GetComponent<UIRect>() : null;

			// Explicit is set before any mode choice, so Enable reads true from the start and
			// Unity uses the selectOn links in legacy mode.
			var selectableNav = Selectable.navigation;
			selectableNav.mode = UnityEngine.UI.Navigation.Mode.Explicit;
			Selectable.navigation = selectableNav;

			// The component is not cached yet, so this setter only records the flag.
			Legacy = mode != null && mode.Legacy;

			//Wymuszenie na InputField Legacy mode
			if (selectable.GetComponent<UIInputField>() != null) {
				Legacy = true;
			}

			// The value overloads go through the DirectedNavigation getter, which fetches or adds
			// the component and caches it; the Screen assignment below relies on that cache being
			// filled first.
			if (!Legacy) {
				mode ??= new ModePreset();

				// Each call uses the default directivity of 0.5 with wrap and edges off.
				Left(mode.Left);
				Right(mode.Right);
				Up(mode.Up);
				Down(mode.Down);
				
				directedNavigation.Screen = this.navigation.GetScreen().transform;
				
			}
		}
#endregion
#region Config
		/// <summary>
		/// Overwrites type, directivity, wrap, edges, rect, list and list order on the given
		/// direction config, and returns this node for chaining.
		/// </summary>
		private Node ConfigureAuto(Config config, DirectedNavigationType.Value type, RectTransform rect = null, Selectable[] selectableList = null, SectorConfig sector = null, float directivity = 0f, bool wrap = false, bool edges = false, bool listOrder = false) {
			config.Type = type;
			config.Directivity = directivity;
			config.WrapAround = wrap;
			config.UseEdges = edges;

			config.RectTransform.RectTransform = rect;
			// A null list becomes an empty array, so the config never holds null here.
			config.SelectableList.SelectableList = selectableList ?? Array.Empty<Selectable>();
			config.SelectableList.UseListOrder = listOrder;
			// Without a sector, the previous sector settings on this config stay as they were.
			if (sector != null) {
				config.Sector.SetMinAngle(sector.MinAngle, false);
				config.Sector.SetMaxAngle(sector.MaxAngle, false);
				config.Sector.Radius = sector.Radius;
			}

			return this;
		}

		/// <summary>
		/// Points left at one specific node. In directed mode, a null node switches the type to
		/// Automatic but leaves the previous selectable list and list order untouched.
		/// </summary>
		public Node Left(Node node) {
			if (!legacy) {
				if(node == null) DirectedNavigation.ConfigLeft.Type = DirectedNavigationType.Value.Automatic;
				else {
					DirectedNavigation.ConfigLeft.Type = DirectedNavigationType.Value.OnlyList;
					DirectedNavigation.ConfigLeft.SelectableList.SelectableList = new []{node.Selectable};
					DirectedNavigation.ConfigLeft.SelectableList.UseListOrder = true;
				}
			}
			else {
				//LEGACY
				var navi = Selectable.navigation;
				// A null node clears the link, so Unity finds nothing to the left.
				navi.selectOnLeft = node?.Selectable;
				Selectable.navigation = navi;
			}
			
			return this;
		}

		/// <summary>
		/// Same as Left(Node) for the right side: selectOnRight in legacy mode, ConfigRight
		/// otherwise.
		/// </summary>
		public Node Right(Node node) {
			if (!legacy) {
				if (node == null) DirectedNavigation.ConfigRight.Type = DirectedNavigationType.Value.Automatic;
				else {
					DirectedNavigation.ConfigRight.Type = DirectedNavigationType.Value.OnlyList;
					DirectedNavigation.ConfigRight.SelectableList.SelectableList = new[] { node.Selectable };
					DirectedNavigation.ConfigRight.SelectableList.UseListOrder = true;
				}
			}
			else {
				var navi = Selectable.navigation;
				navi.selectOnRight = node?.Selectable;
				Selectable.navigation = navi;
			}

			return this;
		}

		/// <summary>
		/// Same as Left(Node) for the up side: selectOnUp in legacy mode, ConfigUp otherwise.
		/// </summary>
		public Node Up(Node node) {
			if (!legacy) {
				if (node == null) DirectedNavigation.ConfigUp.Type = DirectedNavigationType.Value.Automatic;
				else {
					DirectedNavigation.ConfigUp.Type = DirectedNavigationType.Value.OnlyList;
					DirectedNavigation.ConfigUp.SelectableList.SelectableList = new[] { node.Selectable };
					DirectedNavigation.ConfigUp.SelectableList.UseListOrder = true;
				}
			}
			else {
				var navi = Selectable.navigation;
				navi.selectOnUp = node?.Selectable;
				Selectable.navigation = navi;
			}

			return this;
		}

		/// <summary>
		/// Same as Left(Node) for the down side: selectOnDown in legacy mode, ConfigDown otherwise.
		/// </summary>
		public Node Down(Node node) {
			if (!legacy) {
				if (node == null) DirectedNavigation.ConfigDown.Type = DirectedNavigationType.Value.Automatic;
				else {
					DirectedNavigation.ConfigDown.Type = DirectedNavigationType.Value.OnlyList;
					DirectedNavigation.ConfigDown.SelectableList.SelectableList = new[] { node.Selectable };
					DirectedNavigation.ConfigDown.SelectableList.UseListOrder = true;
				}
			}
			else {
				var navi = Selectable.navigation;
				navi.selectOnDown = node?.Selectable;
				Selectable.navigation = navi;
			}

			return this;
		}

		/// <summary>
		/// Unlike the Node overloads, this has no legacy branch and throws through the
		/// DirectedNavigation getter when legacy is on.
		/// </summary>
		public Node Left(DirectedNavigationType.Value type = DirectedNavigationType.Value.PrioritizeClosestElement,
			float directivity = DefaultDirectivity, bool wrap = false,
			bool edges = false, RectTransform rect = null, Selectable[] list = null, SectorConfig sector = null, bool listOrder = false) =>
			ConfigureAuto(DirectedNavigation.ConfigLeft, type, rect, list, sector, directivity, wrap, edges, listOrder);

		public Node Right(DirectedNavigationType.Value type = DirectedNavigationType.Value.PrioritizeClosestElement,
			float directivity = DefaultDirectivity, bool wrap = false, bool edges = false, RectTransform rect = null, Selectable[] list = null, SectorConfig sector = null, bool listOrder = false) =>
			ConfigureAuto(DirectedNavigation.ConfigRight, type, rect, list, sector, directivity, wrap, edges, listOrder);

		public Node Up(DirectedNavigationType.Value type = DirectedNavigationType.Value.PrioritizeClosestElement,
			float directivity = DefaultDirectivity, bool wrap = false, bool edges = false, RectTransform rect = null, Selectable[] list = null, SectorConfig sector = null, bool listOrder = false) =>
			ConfigureAuto(DirectedNavigation.ConfigUp, type, rect, list, sector, directivity, wrap, edges, listOrder);

		public Node Down(DirectedNavigationType.Value type = DirectedNavigationType.Value.PrioritizeClosestElement,
			float directivity = DefaultDirectivity, bool wrap = false, bool edges = false,
			RectTransform rect = null, Selectable[] list = null, SectorConfig sector = null, bool listOrder = false) =>
			ConfigureAuto(DirectedNavigation.ConfigDown, type, rect, list, sector, directivity, wrap, edges, listOrder);

		/// <summary>
		/// Restricts the direction to the given RectTransform, optionally with a list; sector is
		/// left unchanged and list order is off.
		/// </summary>
		public Node Left(RectTransform rect, float directivity = DefaultDirectivity, bool wrap = false, bool edges = false,
			Selectable[] list = null) =>
			Left(DirectedNavigationType.Value.OnlyRectTransform, directivity, wrap, edges, rect, list);

		public Node Right(RectTransform rect, float directivity = DefaultDirectivity, bool wrap = false, bool edges = false,
			Selectable[] list = null) =>
			Right(DirectedNavigationType.Value.OnlyRectTransform, directivity, wrap, edges, rect, list);

		public Node Up(RectTransform rect, float directivity = DefaultDirectivity, bool wrap = false, bool edges = false,
			Selectable[] list = null) =>
			Up(DirectedNavigationType.Value.OnlyRectTransform, directivity, wrap, edges, rect, list);

		public Node Down(RectTransform rect, float directivity = DefaultDirectivity, bool wrap = false, bool edges = false,
			Selectable[] list = null) =>
			Down(DirectedNavigationType.Value.OnlyRectTransform, directivity, wrap, edges, rect, list);

		/// <summary>
		/// Maps the nodes to their Selectables after filtering with NotNull. A null list yields a
		/// null array, which ConfigureAuto turns into an empty one.
		/// </summary>
		public Node Left(IEnumerable<Node> list, bool listOrder = false, float directivity = DefaultDirectivity,
			bool wrap = false, bool edges = false) => Left(DirectedNavigationType.Value.OnlyList, directivity, wrap, edges, null, list?.NotNull().Select(node => node.Selectable).ToArray(), null, listOrder);

		public Node Right(IEnumerable<Node> list, bool listOrder = false, float directivity = DefaultDirectivity,
			bool wrap = false, bool edges = false) => Right(DirectedNavigationType.Value.OnlyList, directivity, wrap, edges, null, list?.NotNull().Select(node => node.Selectable).ToArray(), null, listOrder);

		public Node Up(IEnumerable<Node> list, bool listOrder = false, float directivity = DefaultDirectivity, bool wrap = false,
			bool edges = false) =>
			Up(DirectedNavigationType.Value.OnlyList, directivity, wrap, edges, null, list?.NotNull().Select(node => node.Selectable).ToArray(), null, listOrder);

		public Node Down(IEnumerable<Node> list, bool listOrder = false, float directivity = DefaultDirectivity,
			bool wrap = false, bool edges = false) =>
			Down(DirectedNavigationType.Value.OnlyList, directivity, wrap, edges, null, list?.NotNull().Select(node => node.Selectable).ToArray(), null, listOrder);
#endregion
		/// <summary>
		/// Unity's overloaded == reports a destroyed object as null while `is not null` checks the
		/// raw reference, so this is true only when a Rect reference exists but its object is
		/// destroyed.
		/// </summary>
		public bool IsDestroyed() {
			return Rect == null && Rect is not null;
		}

		/// <summary>
		/// Plain reference check; the NavBox constructors rely on it for their `node ? ... : ...`
		/// tests.
		/// </summary>
		public static implicit operator bool(Node c) {
			return c != null;
		}

		/// <summary>
		/// Removes this node's entry from Map and adds it again under the same Rect, so it is
		/// inserted after the entries already present.
		/// </summary>
		public void PushToEnd() {
			navigation.Map.Remove(Rect);
			navigation.Map.Add(Rect, this);
		}
	}
}
