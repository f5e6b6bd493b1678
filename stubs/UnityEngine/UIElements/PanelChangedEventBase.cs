// Stand-in for UnityEngine.UIElements.PanelChangedEventBase (the engine's UI Toolkit): the panels an element moves between.
namespace UnityEngine.UIElements
{
    public abstract class PanelChangedEventBase<T> : EventBase<T> where T : PanelChangedEventBase<T>, new()
    {
        public IPanel originPanel { get; private set; }
        public IPanel destinationPanel { get; private set; }

        public static T GetPooled(IPanel originPanel, IPanel destinationPanel)
        {
            var e = GetPooled();
            e.originPanel = originPanel;
            e.destinationPanel = destinationPanel;
            return e;
        }

        protected override void Init()
        {
            base.Init();
            originPanel = null;
            destinationPanel = null;
        }
    }
}
