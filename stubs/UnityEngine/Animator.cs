// Stand-in for UnityEngine.Animator (the engine): plays the states of a RuntimeAnimatorController.
// No clips are evaluated and no bones move: it keeps the parameter values set on it (names are
// hashed as the engine hashes them), the state each layer plays and how far into it (a state
// counts as one second long), and the speed at which that time runs.
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private static readonly uint[] CrcTable = BuildCrcTable();

        private readonly Dictionary<int, float> floats = new Dictionary<int, float>();
        private readonly Dictionary<int, int> integers = new Dictionary<int, int>();
        private readonly Dictionary<int, bool> bools = new Dictionary<int, bool>();
        private readonly HashSet<int> triggers = new HashSet<int>();
        private readonly List<(int hash, float time)> layerStates = new List<(int, float)>();
        private RuntimeAnimatorController controller;

        public float speed { get; set; } = 1f;

        // A new controller starts every layer again from its default state.
        public RuntimeAnimatorController runtimeAnimatorController
        {
            get => controller;
            set
            {
                controller = value;
                Rebind();
            }
        }

        public int layerCount => controller != null ? controller.layerCount : 0;

        public AnimatorControllerParameter[] parameters => controller != null ? controller.GetParameters() : new AnimatorControllerParameter[0];

        // The engine's hash of a state or parameter name: its CRC-32.
        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFFu;
            foreach (var b in Encoding.UTF8.GetBytes(name ?? string.Empty))
                crc = CrcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
            return (int)~crc;
        }

        public void SetFloat(int id, float value) => floats[id] = value;

        public float GetFloat(int id) => floats.TryGetValue(id, out var value) ? value : 0f;

        public void SetInteger(int id, int value) => integers[id] = value;

        public int GetInteger(int id) => integers.TryGetValue(id, out var value) ? value : 0;

        public void SetBool(int id, bool value) => bools[id] = value;

        public bool GetBool(int id) => bools.TryGetValue(id, out var value) && value;

        // Stays set until a state consumes it; with no state machine evaluated, none does.
        public void SetTrigger(int id) => triggers.Add(id);

        // layer -1 is the first layer; a negative-infinity time keeps the time of a state already
        // playing and starts a new one from 0.
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            int index = layer < 0 ? 0 : layer;
            if (index >= layerStates.Count)
                return;
            var current = layerStates[index];
            float time = float.IsNegativeInfinity(normalizedTime)
                ? (current.hash == stateNameHash ? current.time : 0f)
                : normalizedTime;
            layerStates[index] = (stateNameHash, time);
        }

        // With nothing to blend, a cross-fade goes straight to the state.
        public void CrossFade(int stateHashName, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = float.NegativeInfinity) =>
            Play(stateHashName, layer, normalizedTimeOffset);

        public void CrossFadeInFixedTime(int stateHashName, float fixedTransitionDuration) => Play(stateHashName);

        public bool IsInTransition(int layerIndex) => false;

        public AnimatorTransitionInfo GetAnimatorTransitionInfo(int layerIndex) => default;

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            if (layerIndex < 0 || layerIndex >= layerStates.Count)
                return default;
            var (hash, time) = layerStates[layerIndex];
            return new AnimatorStateInfo(hash, hash, time, true);
        }

        // Moves every layer's time on by deltaTime at the animator's speed.
        public void Update(float deltaTime)
        {
            for (int i = 0; i < layerStates.Count; i++)
                layerStates[i] = (layerStates[i].hash, layerStates[i].time + deltaTime * speed);
        }

        // Back to the controller's defaults: parameters cleared, each layer at the start of its
        // default state.
        public void Rebind()
        {
            floats.Clear();
            integers.Clear();
            bools.Clear();
            triggers.Clear();
            layerStates.Clear();
            for (int i = 0; i < layerCount; i++)
                layerStates.Add((controller.GetDefaultState(i), 0f));
        }

        private static uint[] BuildCrcTable()
        {
            var table = new uint[256];
            for (uint i = 0; i < 256; i++)
            {
                uint c = i;
                for (int k = 0; k < 8; k++)
                    c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                table[i] = c;
            }
            return table;
        }

        // Keeps the parameters and layer states when the object is disabled; kept as set.
        public bool keepAnimatorStateOnDisable { get; set; }

        // Ready once it has a controller and is active.
        public bool isInitialized => controller != null && isActiveAndEnabled;

        // The blank controllers here have only each layer's default state.
        public bool HasState(int layerIndex, int stateID) =>
            controller != null && layerIndex >= 0 && layerIndex < layerCount && controller.GetDefaultState(layerIndex) == stateID;

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) =>
            Play(StringToHash(stateName), layer, normalizedTime);
    }
}
