/*
 * Binds one backup entry to a cloned row template: it fills the date, type and name labels and
 * routes the row's button to the entry's click action.
 */
using System;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Settings
{
	public class ActivityBackupItemElement : UitkTemplateScript
	{
		public ActivityBackupItemElement(VisualElement root, ActivityBackupManagementData managementData) : base(root)
		{
			// The date goes on the first line and the 12-hour time with AM/PM on the second. "
			// UTC" is appended as plain text, and Timestamp is formatted without any time-zone
			// conversion.
			root.AssertQ<Label>("DateTime").text = managementData.Timestamp.ToString("MMM d, yyyy,\nhh:mm tt") + " UTC";
			root.AssertQ<Label>("ActivityType").text = managementData.ActivityType.ToUpper();
			root.AssertQ<Label>("ActivityName").text = managementData.ActivityName;
			// With the null-conditional call, a null OnClickAction makes the click do nothing.
			root.AssertQ<Button>("ActionButton").Clicked(() => managementData.OnClickAction?.Invoke());
		}
	}
}
