// Stand-in for IEVO.UI.uGUIDirectedNavigation.Config (the uGUI directed navigation plug-in): the
// settings of one direction of a selectable's navigation, kept as set.
using UnityEngine.UI;

namespace IEVO.UI.uGUIDirectedNavigation
{
    public class Config
    {
        public DirectedNavigationType.Value Type { get; set; } = DirectedNavigationType.Value.Automatic;

        // How strongly the search keeps to the direction, 0 to 1.
        public float Directivity { get; set; } = 0.5f;

        public bool WrapAround { get; set; }

        public bool UseEdges { get; set; }

        public RectTransformConfig RectTransform { get; } = new RectTransformConfig();

        public SelectableListConfig SelectableList { get; } = new SelectableListConfig();

        public SectorConfig Sector { get; } = new SectorConfig();

        public class RectTransformConfig
        {
            public UnityEngine.RectTransform RectTransform { get; set; }
        }

        public class SelectableListConfig
        {
            public Selectable[] SelectableList { get; set; } = new Selectable[0];

            // Take the first usable selectable of the list rather than the nearest one.
            public bool UseListOrder { get; set; }
        }

        public class SectorConfig
        {
            public float MinAngle { get; private set; } = -45f;

            public float MaxAngle { get; private set; } = 45f;

            public float Radius { get; set; }

            // Angles in degrees; with keepOrder the other bound moves so that min stays below max.
            public void SetMinAngle(float angle, bool keepOrder)
            {
                MinAngle = angle;
                if (keepOrder && MaxAngle < MinAngle)
                    MaxAngle = MinAngle;
            }

            public void SetMaxAngle(float angle, bool keepOrder)
            {
                MaxAngle = angle;
                if (keepOrder && MinAngle > MaxAngle)
                    MinAngle = MaxAngle;
            }
        }
    }
}
