/*
 * Builds a draggable debug panel that shows one toggle for each public static string constant of
 * UserSettingsOneTimeFlags and for each non-obsolete public bool property of
 * UserSettingsDataRemote, using the remote settings from the IoC-resolved IUserSettingsManager.
 * Edits are staged in dictionaries and never touch the loaded settings object. Save pushes the
 * staged values through SaveRemoteSettings and then calls Load, which rebuilds both lists from
 * fresh settings. Row templates are read from sample children in the markup, so the constructor
 * must capture them before clearing the containers and calling Load.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Caliburn.Micro;
using Sydenor.Backend.User;
using Sydenor.Backend.User.Settings;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.Sys.Debug.DebugBar.Settings
{
	public class DebugBarSettings : UitkTemplateScript
	{
		private readonly VisualTreeAsset remoteBoolAsset;

		private readonly VisualElement remoteItems;
    
		private readonly VisualTreeAsset oneTimeFlagAsset;

		private readonly VisualElement oneTimeFlagItems;

		private readonly Button reloadButton;

		private readonly Button saveButton;

		/// <summary>
		/// Flag names are the constants' values, not the field names.
		/// </summary>
		private readonly IReadOnlyList<string> oneTimeFlagFieldsStr = typeof(UserSettingsOneTimeFlags)
			.GetFields(BindingFlags.Static | BindingFlags.Public)
			.Where(x => x.FieldType == typeof(string))
			.Select(x => (string) x.GetValue(null))
			.ToList();

		private readonly IReadOnlyList<PropertyInfo> remoteBoolProperties = typeof(UserSettingsDataRemote)
			.GetProperties(BindingFlags.Public | BindingFlags.Instance)
			.Where(f => f.PropertyType == typeof(bool) && f.GetCustomAttribute<ObsoleteAttribute>() == null)
			.ToList();
		
		private UserSettingsDataRemote remoteSettings;

		private Dictionary<string, bool> oneTimeFlags;

		/// <summary>
		/// Holds only the bool properties whose toggle differs from the loaded value, keyed by
		/// property name.
		/// </summary>
		private readonly Dictionary<string, bool> modifiedSettingsBool = new Dictionary<string, bool>();

		/// <summary>
		/// A copy of the loaded flags, so oneTimeFlags stays a baseline for the edited marks; Save
		/// assigns this dictionary as a whole, so a removed entry is missing from the saved flags.
		/// </summary>
		private Dictionary<string, bool> oneTimeFlagsModified;

		public DebugBarSettings(VisualElement root) : base(root)
		{
			root.AssertQ<Button>("CloseButton").clicked += root.RemoveFromHierarchy;

			oneTimeFlagItems = root.AssertQ("OneTimeFlags");
			root.AssertQ<Button>("ShowOneTimeFlags").clicked
				+= () => oneTimeFlagItems.SetDisplay(!oneTimeFlagItems.GetDisplay());
			
			// The template must be taken before Clear drops the sample child it comes from.
			oneTimeFlagAsset = oneTimeFlagItems[0].GetTemplate();
			oneTimeFlagItems.Clear();
			oneTimeFlagItems.SetDisplay(true);

			remoteItems = root.AssertQ("RemoteSettings");
			root.AssertQ<Button>("ShowRemoteSettings").clicked
				+= () => remoteItems.SetDisplay(!remoteItems.GetDisplay());
			
			// If no child is named "Bool", this stays null and LoadBoolSettings adds no rows.
			remoteBoolAsset = remoteItems.ChildrenList().FirstOrDefault(x => x.name == "Bool")?.GetTemplate();
			remoteItems.Clear();

			remoteItems.SetDisplay(false);

			reloadButton = root.AssertQ<Button>("Reload");
			reloadButton.clicked += Load;
		
			saveButton = root.AssertQ<Button>("Save");
			saveButton.clicked += Save;
		
			root.AssertQ("Dragger").AddManipulator(new CapturingPointerManipulator()
            {
	            OnDrag = (position, delta) =>
	            {
		            // Each drag delta is added to the current offset, so the panel follows the
		            // pointer.
		            root.style.translate = new Translate(
			            root.style.translate.value.x.value + delta.x,
			            root.style.translate.value.y.value + delta.y
		            );
	            }
            });
			
			Load();
		}

		private void Load()
		{
			var userSettingsManager = IoC.Get<IUserSettingsManager>();
			// Without a manager, nothing is rebuilt and earlier state remains.
			if (userSettingsManager == null)
				return;
			
			remoteSettings = userSettingsManager.GetRemoteSettings();
			
			// Staged edits are cleared along with the rows so they match the new toggles.
			modifiedSettingsBool.Clear();
			remoteItems.Clear();
			foreach (var bool_remote_settings in remoteBoolProperties)
				LoadBoolSettings(bool_remote_settings);

			oneTimeFlags = remoteSettings.OneTimeFlags;
			oneTimeFlagsModified = new Dictionary<string, bool>(oneTimeFlags);
			
			oneTimeFlagItems.Clear();
			foreach (var flag in oneTimeFlagFieldsStr)
				LoadOneTimeFlag(flag);
		}

		private void Save()
		{
			var userSettingsManager = IoC.Get<IUserSettingsManager>();
			if (userSettingsManager == null)
				return;

			userSettingsManager.SaveRemoteSettings(x =>
			{
				x.OneTimeFlags = oneTimeFlagsModified;
				foreach (var kvp in modifiedSettingsBool)
					remoteBoolProperties.First(p => p.Name == kvp.Key).SetValue(x, kvp.Value);
			});
			
			// Reloading makes the saved values the new baseline and hides every edit mark.
			Load();
		}

		private void LoadOneTimeFlag(string flag)
		{
			var container = oneTimeFlagAsset.Instantiate();
			var nameLabel = container.Q<Label>("Name");
			var toggle = container.Q<Toggle>("Toggle");
			var editMark = container.Q("Edited");
			var remove = container.Q<Button>("Remove");

			editMark.visible = false;
			nameLabel.text = flag;
			// A flag missing from the settings is shown subtle and off, which sets it apart from a
			// flag stored as false.
			if (!oneTimeFlags.ContainsKey(flag))
			{
				nameLabel.RemoveFromClassList("default");
				nameLabel.AddToClassList("subtle");
				toggle.value = false;
			}
			else
			{
				toggle.value = oneTimeFlags[flag];
			}
			toggle.RegisterValueChangedCallback(evt =>
			{
				oneTimeFlagsModified[flag] = evt.newValue;
				nameLabel.RemoveFromClassList("subtle");
				nameLabel.AddToClassList("default");
				// For example, a stored flag that is true, switched off and then on again, shows
				// no mark; an absent flag shows the mark after any toggle.
				editMark.visible = !oneTimeFlags.ContainsKey(flag) 
				                   || oneTimeFlagsModified[flag] != oneTimeFlags[flag];
				remove.SetEnabled(true);
				remove.visible = true;
			});
			
			// Remove starts available only for flags that have a stored entry.
			remove.SetEnabled(oneTimeFlags.ContainsKey(flag));
			remove.visible = oneTimeFlags.ContainsKey(flag);
			remove.clicked += () =>
			{
				oneTimeFlagsModified.Remove(flag);
				toggle.SetValueWithoutNotify(false);
				nameLabel.RemoveFromClassList("default");
				nameLabel.AddToClassList("subtle");
				// Removing a stored flag is itself an edit, so the mark stays; removing one added
				// in this session returns it to unedited.
				editMark.visible = oneTimeFlags.ContainsKey(flag);
				remove.SetEnabled(false);
				remove.visible = false;
			};
			
			oneTimeFlagItems.Add(container);
		}

		private void LoadBoolSettings(PropertyInfo boolProperty)
		{
			if (remoteBoolAsset == null)
				return;
			
			var container = remoteBoolAsset.Instantiate();
			var nameLabel = container.Q<Label>("Name");
			var toggle = container.Q<Toggle>("Toggle");
			var editMark = container.Q("Edited");
			
			nameLabel.text = boolProperty.Name;
			toggle.value = (bool)boolProperty.GetValue(remoteSettings);
			editMark.visible = false;
			toggle.RegisterValueChangedCallback(evt =>
			{
				// Switching back to the stored value drops the staged entry, so Save leaves that
				// property as it was.
				if (evt.newValue == (bool)boolProperty.GetValue(remoteSettings))
				{
					modifiedSettingsBool.Remove(boolProperty.Name);
					editMark.visible = false;
					return;
				}
				
				modifiedSettingsBool[boolProperty.Name] = evt.newValue;
				editMark.visible = true;
			});
			
			remoteItems.Add(container);
		}
	}
}
