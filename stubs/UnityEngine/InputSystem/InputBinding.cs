// Stand-in for UnityEngine.InputSystem.InputBinding (the engine's input system package): one
// binding of an action: its path, the override laid over it, and its place in a composite.
namespace UnityEngine.InputSystem
{
    public struct InputBinding
    {
        public string name { get; set; }

        public string path { get; set; }

        public string overridePath { get; set; }

        public string processors { get; set; }

        public string interactions { get; set; }

        public bool isComposite { get; set; }

        public bool isPartOfComposite { get; set; }

        public string effectivePath => overridePath ?? path;

        public override string ToString() => (string.IsNullOrEmpty(name) ? string.Empty : name + ":") + effectivePath;
    }
}
