/*
 * Lists every concrete public screen and dialog class found by reflection in this class's
 * assembly, sorted into UI Toolkit and uGUI groups, and lets a caller filter and open them by
 * name. The constructor scans the types once into four lists and adds one clickable label per
 * type. Clicking a label only reports the Type to the caller's callback. Filter hides labels that
 * do not match the search words. Summon looks a short type name up in the four lists and opens it
 * through the matching creation path, or shows a toast when nothing matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Sydenor.UI.Common;
using Sydenor.UI.Common.Dialog;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.Common.Screens;
using Sydenor.UI.UIToolkit;
using Sydenor.UI.UIToolkit.Common.Dialogs;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Toasts;
using PeldaRia.UI;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.Sys.Debug.DebugBar.Scaling
{
    public class DebugBarSummonPopup : UitkTemplateScript
    {
        private readonly VisualElement contentContainer;
        private readonly Action<Type> onSelect;

        private readonly List<Type> uitkScreens;
        private readonly List<Type> uguiScreens;
        private readonly List<Type> uitkDialogs;
        private readonly List<Type> uguiDialogs;

        /// <summary>
        /// ContentContainer is cleared first, so it holds only the labels from this scan, and
        /// Summon and Filter both work on this one snapshot of types.
        /// </summary>
        public DebugBarSummonPopup(VisualElement root, Action<Type> onSelect) : base(root)
        {
            this.onSelect = onSelect;
            contentContainer = root.AssertQ("ContentContainer");
            contentContainer.Clear();

            // GetExportedTypes returns only the public types of the assembly that holds this
            // class, so non-public types and types from other assemblies are neither listed nor
            // summonable.
            var allTypes = Assembly.GetExecutingAssembly().GetExportedTypes();
            // IsSubclassOf leaves out the base class itself, and abstract types are dropped
            // because they cannot be instantiated.
            uitkScreens = allTypes.Where(x => x.IsSubclassOf(typeof(UitkScreen)) && !x.IsAbstract).ToList();
            uguiScreens = allTypes.Where(x => x.IsSubclassOf(typeof(BaseScreen)) && !x.IsAbstract).ToList();
            uitkDialogs = allTypes.Where(x => x.IsSubclassOf(typeof(UitkDialog)) && !x.IsAbstract).ToList();
            uguiDialogs = allTypes.Where(x => x.IsSubclassOf(typeof(Design3Dialog)) && !x.IsAbstract).ToList();

            // The prefix names the toolkit and the kind (S for screen, D for dialog), and Filter
            // matches against this full text, so typing "ugui/d" narrows the list to uGUI dialogs.
            foreach (var type in uitkScreens)
            {
                AddLabel($"UITK/S {type.Name}", type);
            }

            foreach (var type in uguiScreens)
            {
                AddLabel($"UGUI/S {type.Name}", type);
            }

            foreach (var type in uitkDialogs)
            {
                AddLabel($"UITK/D {type.Name}", type);
            }

            foreach (var type in uguiDialogs)
            {
                AddLabel($"UGUI/D {type.Name}", type);
            }
        }

        /// <summary>
        /// Each space-separated word must occur somewhere in the label, ignoring case; "ui home"
        /// keeps "UITK/S HomeScreen", and an empty or blank filter shows every label because All
        /// over no words is true.
        /// </summary>
        public void Filter(string name)
        {
            var parts = name.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (var label in contentContainer.ChildrenList().OfType<Label>())
            {
                var labelText = label.text.ToLowerInvariant();
                bool show = parts.All(p => labelText.Contains(p.ToLowerInvariant()));
                label.SetDisplay(show);
            }
        }

        public void Summon(string name)
        {
            // Lookups compare the short Name without namespace, in the order UITK screens, UGUI
            // screens, UITK dialogs, UGUI dialogs, and the first match wins.
            Type screenType = uitkScreens.FirstOrDefault(x => x.Name == name);
            if (screenType != null)
            {
                // The type is known only at runtime, so the generic Screens.Create<T>() is closed
                // over it by reflection and invoked statically with no arguments.
                var method = typeof(Screens).GetMethod("Create", BindingFlags.Static | BindingFlags.Public).MakeGenericMethod(screenType);
                Screens.Push(method.Invoke(null, null) as IScreen);
                return;
            }

            screenType = uguiScreens.FirstOrDefault(x => x.Name == name);
            if (screenType != null)
            {
                // Picks the UIRect.Create<T>(string) overload from the public static methods and
                // passes the type name as its string argument.
                var method = typeof(UIRect).GetMethods(BindingFlags.Static | BindingFlags.Public).First(m =>
                        m.Name == "Create" && m.IsGenericMethodDefinition && m.GetGenericArguments().Length == 1 &&
                        m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType == typeof(string))
                    .MakeGenericMethod(screenType);
                Screens.Push(method.Invoke(null, new object[] { name }) as IScreen);
                return;
            }

            Type dialogType = uitkDialogs.FirstOrDefault(x => x.Name == name);
            if (dialogType != null)
            {
                Screens.ShowUitkDialog(CreateWithDefaults(dialogType) as UitkDialog);
                return;
            }

            dialogType = uguiDialogs.FirstOrDefault(x => x.Name == name);
            if (dialogType != null)
            {
                // A uGUI dialog is shown by a BaseScreen; when the top screen is not one, a
                // placeholder BaseScreen is created and pushed to host it.
                var screen = Screens.TopScreen as BaseScreen;
                if (screen == null)
                {
                    screen = UIRect.Create<BaseScreen>("DebugBarSummonPopup_TempScreen");
                    Screens.Push(screen);
                }

                var method = typeof(UIRect).GetMethods(BindingFlags.Static | BindingFlags.Public).First(m =>
                        m.Name == "Create" && m.IsGenericMethodDefinition && m.GetGenericArguments().Length == 1 &&
                        m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType == typeof(string))
                    .MakeGenericMethod(dialogType);
                var dialog = method.Invoke(null, new object[] { name }) as Design3Dialog;
                screen.ShowDialog(dialog);
                return;
            }

            new Toast("No screen or dialog found with that name.")
                .Show();
        }

        private void AddLabel(string text, Type t)
        {
            var label = new Label(text);
            // A click reports the type to the caller instead of summoning it, and when the
            // callback is null the click does nothing.
            label.Clicked(() => onSelect?.Invoke(t));
            contentContainer.Add(label);
        }

        /// <summary>
        /// Uses the constructor with the fewest parameters, public or not, and fills each argument
        /// with its declared default, else the zero value for value types, else null; for example,
        /// (int count, bool flag = true, object owner) gets {0, true, null}.
        /// </summary>
        private static object CreateWithDefaults(Type type)
        {
            var ctor = type.GetConstructors(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
                .OrderBy(c => c.GetParameters().Length)
                .FirstOrDefault();

            if (ctor == null)
            {
                return Activator.CreateInstance(type);
            }

            var parameters = ctor.GetParameters();
            var args = new object[parameters.Length];

            for (int i = 0; i < parameters.Length; i++)
            {
                var param = parameters[i];

                if (param.HasDefaultValue)
                    args[i] = param.DefaultValue;
                else if (param.ParameterType.IsValueType)
                    args[i] = Activator.CreateInstance(param.ParameterType);
                else
                    args[i] = null;
            }

            return ctor.Invoke(args);
        }
    }
}
