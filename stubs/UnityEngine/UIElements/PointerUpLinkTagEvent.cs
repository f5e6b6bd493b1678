// Stand-in for UnityEngine.UIElements.PointerUpLinkTagEvent (the engine's UI Toolkit): a pointer released over a link of a rich-text element.
namespace UnityEngine.UIElements
{
    public class PointerUpLinkTagEvent : PointerEventBase<PointerUpLinkTagEvent>
    {
        public string linkID { get; private set; }
        public string linkText { get; private set; }

        public static PointerUpLinkTagEvent GetPooled(IPointerEvent evt, string linkID, string linkText)
        {
            var e = GetPooled(evt);
            e.linkID = linkID;
            e.linkText = linkText;
            return e;
        }

        protected override void Init()
        {
            base.Init();
            linkID = null;
            linkText = null;
        }
    }
}
