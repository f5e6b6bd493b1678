/*
 * Wraps one coloured zone segment: the constructor sets its label and tints both the name box and
 * the line with the zone colour, and CurrentActive toggles the name box.
 */
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Training.Main
{
    public class Zone : UitkTemplateScript
    {
        private readonly VisualElement nameBox;

        public bool CurrentActive
        {
            get => nameBox.visible;
            set
            {
                nameBox.visible = value;
                // An active zone gets a 30 px minimum width; an inactive one drops the minimum.
                Root.style.minWidth = value ? new StyleLength(new Length(30)) : StyleKeyword.None;
            }
        }
        
        public Zone(VisualElement root, string name, Color color) : base(root)
        {
            this.nameBox = root.AssertQ("Name");

            nameBox.AssertQ<Label>("Label").text = name;
            nameBox.style.unityBackgroundImageTintColor = color;
            root.AssertQ("Line").style.backgroundColor = color;
            
            // Starts with the name box visible, though the minimum width is applied only once
            // CurrentActive is set.
            nameBox.visible = true;
        }
    }
}
