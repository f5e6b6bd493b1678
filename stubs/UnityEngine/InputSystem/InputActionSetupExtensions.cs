// Stand-in for UnityEngine.InputSystem.InputActionSetupExtensions (the engine's input system
// package): adds binding paths to an action.
namespace UnityEngine.InputSystem
{
    public static class InputActionSetupExtensions
    {
        public static void AddBinding(this InputAction action, string path)
        {
            action.bindingPaths.Add(path);
        }

        // Adds the composite's header binding (path = composite name); its parts follow through With.
        public static CompositeSyntax AddCompositeBinding(this InputAction action, string composite, string interactions = null, string processors = null)
        {
            var list = action.SyncedBindings();
            list.Add(new InputBinding { name = composite, path = composite, interactions = interactions, processors = processors, isComposite = true });
            return new CompositeSyntax(action);
        }

        /// <summary>
        /// Unity's AddActionMap throws on an empty or already used name; this stub adds it anyway.
        /// </summary>
        public static InputActionMap AddActionMap(this InputActionAsset asset, string name)
        {
            var map = new InputActionMap(name) { asset = asset };
            asset.mapList.Add(map);
            return map;
        }

        public static InputAction AddAction(this InputActionMap map, string name, InputActionType type = default, string binding = null)
        {
            var action = new InputAction(name, type, binding) { actionMap = map };
            map.actionList.Add(action);
            return action;
        }

        // Adds the named parts of a composite binding.
        public struct CompositeSyntax
        {
            private readonly InputAction action;

            internal CompositeSyntax(InputAction action)
            {
                this.action = action;
            }

            /// <summary>
            /// groups is ignored here; Unity's With stores it on the part binding.
            /// </summary>
            public CompositeSyntax With(string name, string binding, string groups = null, string processors = null)
            {
                action.SyncedBindings().Add(new InputBinding { name = name, path = binding, processors = processors, isPartOfComposite = true });
                return this;
            }
        }
    }
}
