/*
 * Shows the public static properties of AppConfig, read by reflection, as a filterable tree of
 * foldouts. The constructor wires the close, reload, filter and drag controls and takes the item
 * template from the scroll view before clearing it. Refresh rebuilds the ConfigGroup tree from
 * AppConfig and then calls Rebuild, which redraws the UI from that tree. A filter change only
 * redraws, so values are re-read only on construction or reload. Foldout open states are kept in
 * expandedGroups by group path, so they survive redraws.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Sydenor.Backend.Settings;
using Sydenor.Http;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.Sys.Debug.DebugBar.Config
{
	public class DebugBarConfig : UitkTemplateScript
	{
		private readonly VisualTreeAsset itemAsset;
		private readonly ScrollView configItems;
		private readonly Button reloadButton;
		private readonly TextField filterField;
		private readonly HashSet<string> expandedGroups = new HashSet<string>();
		/// <summary>
		/// The root has a null name and an empty path, so a nested type A gets path "A." and a type
		/// B inside it gets "A.B.".
		/// </summary>
		private readonly ConfigGroup rootGroup = new ConfigGroup(null, "");

		private sealed class ConfigGroup
		{
			public readonly string name;
			public readonly string path;
			public readonly List<(string name, string value)> entries = new List<(string name, string value)>();
			public readonly List<ConfigGroup> groups = new List<ConfigGroup>();

			public ConfigGroup(string name, string path)
			{
				this.name = name;
				this.path = path;
			}
		}

		public DebugBarConfig(VisualElement root) : base(root)
		{
			root.AssertQ<Button>("CloseButton").clicked += root.RemoveFromHierarchy;

			configItems = root.AssertQ<ScrollView>("ConfigItems");
			// The template comes from a sample item in the layout; if there is none, itemAsset
			// stays null and Rebuild draws nothing.
			itemAsset = configItems.ChildrenList().FirstOrDefault(x => x.name == "DebugBarConfigItem")?.GetTemplate();

			configItems.Clear();

			reloadButton = root.AssertQ<Button>("Reload");
			reloadButton.clicked += ReloadFromFile;

			filterField = root.AssertQ<TextField>("Filter");
			filterField.RegisterValueChangedCallback(_ => Rebuild());

			// Each drag delta is added to the window's current translate, so the whole window
			// follows the pointer.
			root.AssertQ("Dragger").AddManipulator(new CapturingPointerManipulator
			{
				OnDrag = (_, delta) => root.style.translate = new Translate(
					root.style.translate.value.x.value + delta.x,
					root.style.translate.value.y.value + delta.y)
			});

			Refresh();
		}

		private void ReloadFromFile()
		{
			try
			{
				// Drop the in-memory config and re-read it from file.
				AppConfig.Clear();
				AppConfig.Load();
			}
			catch (Exception exception)
			{
				// A failed reload is only logged, and Refresh still runs to show whatever
				// AppConfig holds afterwards.
				Log.Error(exception, "DebugBarConfig: failed to reload AppConfig from file.");
			}

			Refresh();
		}

		private void Refresh()
		{
			rootGroup.entries.Clear();
			rootGroup.groups.Clear();
			CollectProperties(typeof(AppConfig), rootGroup);

			// Properties declared directly on `AppConfig` are collected into the root group - gather them under
			// an "Other" group so they form a regular group together with the nested types.
			if (rootGroup.entries.Count > 0)
			{
				ConfigGroup other = new ConfigGroup("Other", "Other.");
				other.entries.AddRange(rootGroup.entries);
				rootGroup.entries.Clear();
				rootGroup.groups.Add(other);
			}

			Rebuild();
		}

		private void CollectProperties(Type type, ConfigGroup group)
		{
			// Public readable static properties.
			foreach (PropertyInfo property in type.GetProperties(BindingFlags.Public | BindingFlags.Static)
				         .Where(p => p.CanRead && p.GetIndexParameters().Length == 0)
				         .OrderBy(p => p.Name))
			{
				group.entries.Add((property.Name, ReadValue(property)));
			}

			// Nested static classes (config groups), except the Secret group.
			foreach (Type nested in type.GetNestedTypes(BindingFlags.Public)
				         .Where(t => t.IsClass && t.IsAbstract && t.IsSealed)
				         .Where(t => t != typeof(AppConfig.Secret))
				         .OrderBy(t => t.Name))
			{
				// Appending the name and a dot gives each nesting its own path, which is used as
				// the key in expandedGroups.
				ConfigGroup child = new ConfigGroup(nested.Name, group.path + nested.Name + ".");
				group.groups.Add(child);
				CollectProperties(nested, child);
			}
		}

		private static string ReadValue(PropertyInfo property)
		{
			try
			{
				return Format(property.GetValue(null));
			}
			catch (Exception exception)
			{
				// Reflection wraps getter exceptions, so the inner exception's message is shown
				// when there is one.
				return $"<error: {(exception.InnerException ?? exception).Message}>";
			}
		}

		private static string Format(object value)
		{
			if (value == null)
			{
				return "null";
			}

			if (value is string s)
			{
				// An empty string is shown as two quotes so it cannot be mistaken for a blank
				// value.
				return s.Length == 0 ? "\"\"" : s;
			}

			// Strings are handled above because a string is also IEnumerable; collections print as
			// "[a, b]", with null items as "null".
			if (value is IEnumerable enumerable)
			{
				return "[" + string.Join(", ", enumerable.Cast<object>().Select(x => x?.ToString() ?? "null")) + "]";
			}

			return value.ToString();
		}

		private void Rebuild()
		{
			if (!itemAsset)
			{
				return;
			}

			configItems.Clear();

			string filter = filterField.value?.Trim();
			BuildInto(rootGroup, configItems, string.IsNullOrEmpty(filter) ? null : filter);
		}

		private void BuildInto(ConfigGroup group, VisualElement container, string filter)
		{
			foreach (ConfigGroup child in group.groups)
			{
				// While filtering, every foldout is open so matches are visible; otherwise it
				// opens only if its path was expanded before.
				Foldout foldout = new Foldout
				{
					text = child.name,
					value = filter != null || expandedGroups.Contains(child.path)
				};

				foldout.RegisterValueChangedCallback(evt =>
				{
					if (evt.newValue)
					{
						expandedGroups.Add(child.path);
					}
					else
					{
						expandedGroups.Remove(child.path);
					}
				});

				// Children are built first so the check below can tell whether anything inside
				// matched.
				BuildInto(child, foldout.contentContainer, filter);

				// While filtering, skip empty groups.
				if (filter == null || foldout.contentContainer.childCount > 0)
				{
					container.Add(foldout);
				}
			}

			foreach ((string entryName, string value) in group.entries)
			{
				// An entry is kept when the filter occurs in its name or in its formatted value,
				// ignoring case.
				if (filter != null &&
				    entryName.IndexOf(filter, StringComparison.OrdinalIgnoreCase) == -1 &&
				    value.IndexOf(filter, StringComparison.OrdinalIgnoreCase) == -1)
				{
					continue;
				}

				TemplateContainer item = itemAsset.Instantiate();
				item.Q<Label>("Name").text = entryName;
				item.Q<Label>("Value").text = value;
				container.Add(item);
			}
		}
	}
}
