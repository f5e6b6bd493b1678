using System;
using System.Collections.Generic;
using System.Linq;
using Caliburn.Micro;
using Sydenor.Backend.User;
using Sydenor.Backend.User.Model;
using Sydenor.Start;
using Sydenor.UI;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.UIToolkit;
using Sydenor.UI.UIToolkit.Toasts;
using PeldaRia.Utils.Units;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.Tests.SydenorUI
{
    /// <summary>
    /// The UI as the boot scene and UIController.Start set it up, without the backend: IoC with the
    /// messenger and a signed-in user (other services answer defaults), the UI Toolkit screens
    /// manager with the given screen prefabs and the toast views, the InputController, and the
    /// UIController's screen stack and toast controller.
    /// </summary>
    public sealed class UIRig : IDisposable
    {
        public const string ScreenView = "<UXML><VisualElement name=\"ScreenBackground\"/></UXML>";

        private readonly List<GameObject> objects = new List<GameObject>();

        public UIRig(params (Type screen, string view)[] screens)
        {
            EngineLoop.RunFrame();
            Services[typeof(IEventAggregator)] = Messenger;
            Services[typeof(IUserProfileManager)] = Fake.Of<IUserProfileManager>(("GetUser", _ => User));
            IoC.GetInstance = (type, key) =>
                Services.TryGetValue(type, out var service) ? service : type.IsInterface ? Fake.Of(type) : null;

            var prefabs = Add(new GameObject("Prefabs"));
            prefabs.SetActive(false);
            UitkScreensManager.Instance = null;
            var managerObject = Add(new GameObject("UitkScreensManager"));
            managerObject.SetActive(false);
            Manager = managerObject.AddComponent<UitkScreensManager>();
            Set(Manager, "panelSettings", new PanelSettings());
            Set(Manager, "screenPrefabs", screens
                .Select(s => Views.Screen(s.screen, VisualTreeAsset.FromUxml(s.view, s.screen.Name), prefabs.transform))
                .ToArray());
            Set(Manager, "toast", Views.Load("Common/Toast"));
            Set(Manager, "toastContainer", Views.Load("Common/ToastContainer"));
            Set(Manager, "modalBackgroundAsset", Views.Load("Common/ModalBackground"));
            Set(Manager, "dialogAssets", Views.All("Dialogs"));
            managerObject.SetActive(true);

            Add(new GameObject("Input")).AddComponent<InputController>();

            // UIController.Start's part: the screen stack and the toast controller.
            var ui = Add(new GameObject("UI"));
            ui.SetActive(false);
            Controller = ui.AddComponent<UIController>();
            typeof(UIController).GetProperty(nameof(UIController.Instance)).SetValue(null, Controller);
            typeof(UIController).GetProperty(nameof(UIController.ScreenStack)).SetValue(Controller, new ScreenStack(Add(new GameObject("Root")).transform));
            typeof(UIController).GetProperty(nameof(UIController.ToastController))
                .SetValue(Controller, Add(new GameObject("ToastController")).AddComponent<ToastController>());
            EngineLoop.RunFrame();
        }

        public EventAggregator Messenger { get; } = new EventAggregator();

        public BffUserProfile User { get; } = new BffUserProfile { FirebaseUid = "fb-1", Username = "anna", Weight = 60, UnitSystem = UnitSystem.Metric };

        // What IoC resolves by type.
        public Dictionary<Type, object> Services { get; } = new Dictionary<Type, object>();

        public UitkScreensManager Manager { get; }

        public UIController Controller { get; }

        public ScreenStack Stack => Controller.ScreenStack;

        public ToastController Toasts => Controller.ToastController;

        // IoC as the rig sets it when a test needs no more: every service interface answers defaults.
        // (The app's static translations read IoC once, when first touched.)
        public static void UseDefaultServices() =>
            IoC.GetInstance = (type, key) => type.IsInterface ? Fake.Of(type) : null;

        public static void Frames(int count = 1)
        {
            for (int i = 0; i < count; i++)
                EngineLoop.RunFrame();
        }

        private GameObject Add(GameObject go)
        {
            objects.Add(go);
            return go;
        }

        // Sets a serialized field as the scene file does.
        public static void Set(object target, string field, object value) => Views.Set(target, field, value);

        public void Dispose()
        {
            foreach (var go in Enumerable.Reverse(objects))
                UnityEngine.Object.DestroyImmediate(go);
            UitkScreensManager.Instance = null;
            EngineLoop.RunFrame();
        }
    }
}
