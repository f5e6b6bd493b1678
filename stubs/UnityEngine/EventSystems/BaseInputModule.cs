// Stand-in for UnityEngine.EventSystems.BaseInputModule (the engine's UI module): the component on
// the event system's object that turns input into UI events.
namespace UnityEngine.EventSystems
{
    public abstract class BaseInputModule : UIBehaviour
    {
    }
}
