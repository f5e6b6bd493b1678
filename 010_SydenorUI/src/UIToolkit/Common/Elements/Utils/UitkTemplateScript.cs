/*
 * Base class for scripts that drive a UI Toolkit element subtree. While the root is attached to a
 * panel, it hooks its virtual Update and a throttled-callback helper into the screens manager's
 * update event. If the instance implements IHandle, it also subscribes to the event aggregator;
 * detaching removes both. Callbacks registered through RegisterUpdateFunc run at most once per
 * interval, measured with Time.time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Caliburn.Micro;
using Sydenor.Backend.User;
using Sydenor.UI.UIToolkit.Common.Navigation;
using PeldaRia.Logging;
using PeldaRia.Utils.Units;
using UnityEngine;
using UnityEngine.UIElements;
using ILogger = NLog.ILogger;

// ReSharper disable VirtualMemberCallInConstructor

namespace Sydenor.UI.UIToolkit.Common.Elements.Utils
{
	public abstract class UitkTemplateScript
	{
		/// <summary>
		/// Runs Action once at least the interval has passed since the last run. Example: interval
		/// 0.5 and last run 10.0 means a call at 10.3 is skipped, and a call at 10.5 runs and sets
		/// lastUpdate to 10.5.
		/// </summary>
		private class SparseUpdateRegistration
		{
			private readonly float updateIntervalSec;
			private float lastUpdate;

			public Action Action { get; }

			public void Update(float currentTime)
			{
				if (currentTime - lastUpdate < updateIntervalSec)
				{
					return;
				}

				lastUpdate = currentTime;
				Action.Invoke();
			}

			public SparseUpdateRegistration(float updateIntervalSec, Action action)
			{
				this.updateIntervalSec = updateIntervalSec;
				Action = action;
				// The first run happens one full interval after registration, not immediately.
				lastUpdate = Time.time;
			}
		}

		private class SparseUpdateHelper
		{
			private readonly List<SparseUpdateRegistration> registrations = new();
			private readonly List<SparseUpdateRegistration> updateBuffer = new();

			public void Update()
			{
				var time = Time.time;
				// Iterates over a copy, so an action may register or unregister callbacks during
				// the pass.
				updateBuffer.Clear();
				updateBuffer.AddRange(registrations);
				foreach (var registration in updateBuffer)
				{
					registration.Update(time);
				}
			}

			public void Register(float updateIntervalSec, Action action)
			{
				// Null actions and negative intervals are silently dropped, and an interval of 0
				// runs on every update.
				if (action != null && updateIntervalSec >= 0)
				{
					registrations.Add(new SparseUpdateRegistration(updateIntervalSec, action));
				}
			}

			public void Unregister(Action action)
			{
				// Removes every registration holding an equal delegate, duplicates included.
				registrations.RemoveAll(x => x.Action == action);
			}

			public void Clear()
			{
				registrations.Clear();
			}
		}

		private ILogger log;

		private IEventAggregator messenger;
		private readonly SparseUpdateHelper sparseUpdater = new();

		protected UitkTemplateScript(VisualElement root)
		{
			Root = root;
			// Outside play mode, no services are resolved and no attach or detach callbacks are
			// registered.
			if (Application.isPlaying)
			{
				UnitSystem = IoC.Get<IUserProfileManager>()?.GetUser()?.UnitSystem ?? default;
				messenger = IoC.Get<IEventAggregator>();
				root.RegisterCallback<AttachToPanelEvent>(OnAttach);
				root.RegisterCallback<DetachFromPanelEvent>(OnDetach);
			}

			// Covers a root that was already attached before construction, for which no
			// AttachToPanelEvent will arrive.
			if (root.panel != null)
			{
				OnAttach(null);
			}
		}

		protected ILogger Log => log ?? (log = this.GetLogger());
		public VisualElement Root { get; }
		protected UnitSystem UnitSystem { get; private set; }
		protected UitkScreen ParentScreen => UitkScreen.GetScreen(Root.panel);
		protected bool IsDetached => Root?.panel == null;

		public void SetDisplay(bool value)
		{
			Root.SetDisplay(value);
		}

		public bool GetDisplay()
		{
			return Root.GetDisplay();
		}

		protected virtual void Update()
		{
		}

		protected void RegisterUpdateFunc(Action func, TimeSpan updateInterval)
		{
			sparseUpdater.Register((float)updateInterval.TotalSeconds, func);
		}

		protected void UnRegisterUpdateFunc(Action func)
		{
			sparseUpdater.Unregister(func);
		}

		protected void ClearRegisteredUpdateFuncs()
		{
			sparseUpdater.Clear();
		}

		protected void AutomaticTranslation()
		{
			UitkScreen.AutomaticTranslation(Root);
		}

		protected virtual void OnAttach(AttachToPanelEvent a)
		{
			// Paired with the removals in OnDetach, so attach and detach must stay balanced to
			// avoid double updates.
			UitkScreensManager.Instance.UpdateEvent += Update;
			UitkScreensManager.Instance.UpdateEvent += sparseUpdater.Update;
			if (this is IHandle)
			{
				// Resolved here when the constructor did not resolve it.
				messenger ??= IoC.Get<IEventAggregator>();
				messenger?.SubscribeBeginOnUIThread(this);
			}
		}

		protected virtual void OnDetach(DetachFromPanelEvent a)
		{
			UitkScreensManager.Instance.UpdateEvent -= Update;
			UitkScreensManager.Instance.UpdateEvent -= sparseUpdater.Update;
			messenger?.Unsubscribe(this);
		}

		protected void HideAnd(Action action)
		{
			SetDisplay(false);
			action?.Invoke();
		}

		public void AutoNestedNavigation(
			INavigationSetup navigation,
			UitkNavigation.NavTarget up = default,
			UitkNavigation.NavTarget down = default,
			UitkNavigation.NavTarget left = default,
			UitkNavigation.NavTarget right = default)
		{
			// Snapshots the focusable descendants, then gives each one navigation targets with
			// Root placed ahead of the given target in every direction.
			foreach (var element in Root.Query().Where(x => x.focusable).ToList())
			{
				element.Navigation(navigation)
					.Left(left.Prepend(Root))
					.Right(right.Prepend(Root))
					.Up(up.Prepend(Root))
					.Down(down.Prepend(Root));
			}
		}
	}
}
