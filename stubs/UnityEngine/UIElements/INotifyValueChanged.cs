// Stand-in for UnityEngine.UIElements.INotifyValueChanged<T> (the engine's UI Toolkit): a control whose value can be set with or without a ChangeEvent.
namespace UnityEngine.UIElements
{
    public interface INotifyValueChanged<T>
    {
        T value { get; set; }

        void SetValueWithoutNotify(T newValue);
    }
}
