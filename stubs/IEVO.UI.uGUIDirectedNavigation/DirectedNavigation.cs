// Stand-in for IEVO.UI.uGUIDirectedNavigation.DirectedNavigation (the uGUI directed navigation
// plug-in): a component beside a Selectable holding the navigation settings of its four
// directions and the candidate selectables each one considers. The stand-in keeps the settings;
// it does not take over the Selectable's own navigation.
using UnityEngine;
using UnityEngine.UI;

namespace IEVO.UI.uGUIDirectedNavigation
{
    public class DirectedNavigation : MonoBehaviour
    {
        // The candidates last gathered, shared by all instances, and how many of them are set.
        protected static Selectable[] s_SelectableBuffer = new Selectable[0];
        protected static int s_SelectableBufferCount;

        // Off, the Selectable's plain navigation applies.
        public bool Active { get; set; } = true;

        public Config ConfigLeft { get; } = new Config();

        public Config ConfigRight { get; } = new Config();

        public Config ConfigUp { get; } = new Config();

        public Config ConfigDown { get; } = new Config();

        // Every active selectable.
        protected virtual Selectable[] GetAllSelectables(Config config)
        {
            if (s_SelectableBuffer.Length < Selectable.allSelectableCount)
                s_SelectableBuffer = new Selectable[Selectable.allSelectableCount];
            s_SelectableBufferCount = Selectable.AllSelectablesNoAlloc(s_SelectableBuffer);
            return s_SelectableBuffer;
        }
    }
}
