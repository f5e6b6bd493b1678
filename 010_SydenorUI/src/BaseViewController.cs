/*
 * Base controller that, after the base Awake runs, resolves the device environment from the
 * Caliburn.Micro IoC container for subclasses to use.
 */
using Caliburn.Micro;
using System;
using System.Collections.Generic;
using Sydenor.Backend.Device;

using PeldaRia.UI;
using PeldaRia.UI.Controller;

namespace Sydenor.UI {
	public class BaseViewController : ViewController {
        private readonly Dictionary<Type, object> managers = new Dictionary<Type, object>();
        protected IDeviceEnvironment EnvironmentSettings;
    	protected override void Awake() {
			base.Awake();
            // Resolved in Awake rather than in a field initializer, so it is null until the base
            // Awake has run.
            EnvironmentSettings = IoC.Get<IDeviceEnvironment>();
        }
    }
}
