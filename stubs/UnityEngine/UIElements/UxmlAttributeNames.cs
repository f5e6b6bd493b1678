// Stand-in for UnityEngine.UIElements.UxmlAttributeNames (the engine's UI Toolkit): a serialized field and its UXML attribute name.
namespace UnityEngine.UIElements
{
    public struct UxmlAttributeNames
    {
        public UxmlAttributeNames(string fieldName, string uxmlName)
        {
            this.fieldName = fieldName;
            this.uxmlName = uxmlName;
        }

        public string fieldName;

        public string uxmlName;
    }
}
