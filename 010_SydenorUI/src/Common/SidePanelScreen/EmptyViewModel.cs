/*
 * Immutable holder of a title, description and icon path, fixed by the constructor; none of them
 * is checked, so null or empty strings are stored as given.
 */
using PeldaRia.UI;

namespace Sydenor.UI.Common.SidePanelScreen
{
    public class EmptyViewModel
    {
        public string Title { get; private set; }
        public string Description { get; private set; }
        public string IconPath { get; private set; }
        
        public EmptyViewModel(string title, string description, string iconPath)
        {
            Title = title;
            Description = description;
            IconPath = iconPath;
        }
    }
}
