/*
 * Wraps one cloned preset-tile template: the constructor looks up its named child elements, styles
 * the selected badge, forwards the select and edit button clicks as the SelectClicked and
 * EditClicked events, and leaves the tile in the loading state. Callers then fill it with Set and
 * choose SetSelected or SetUnselected. Set alone does not hide the spinner; only those two calls
 * do.
 */
using System;
using Sydenor.Backend.Avatar.Model;
using Sydenor.Backend.Translation;
using Sydenor.UI.Common.Consts;
using Sydenor.UI.UIToolkit.Common.Dialogs;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Garage;
using UnityEngine;
using UnityEngine.UIElements;

public class AvatarPresetTile : UitkTemplateScript
{
    private readonly Label avatarPresetName;
    private readonly Button selectButton;
    private readonly Button editButton;
    private readonly Image avatarPresetImage;
    private readonly Image selectedIcon;
    private readonly Label selectedText;
    private readonly VisualElement selectedWrapper;
    private readonly VisualElement loadingSpinner;
    private readonly Image underGlow;
    
    public event Action SelectClicked;
    public event Action EditClicked;
    
    public AvatarPresetTile(VisualElement root) : base(root)
    {
        avatarPresetName = root.AssertQ<Label>("AvatarPresetName");
        selectButton = root.AssertQ<Button>("SelectButton");
        editButton = root.AssertQ<Button>("EditButton");
        avatarPresetImage = root.AssertQ<Image>("AvatarPresetImage");
        
        selectedIcon = root.AssertQ<Image>("SelectedIconYes");
        selectedIcon.tintColor = Colors.Design3.Text.Positive;
        selectedText = root.AssertQ<Label>("SelectedLabel");
        selectedText.text = I18n.General.Get("selectedLabel", true);
        
        selectedWrapper = root.AssertQ<VisualElement>("SelectedWrapper");
        loadingSpinner = root.AssertQ<VisualElement>("LoadingSpinner");
        underGlow = root.AssertQ<Image>("AvatarPresetGlow");
        // The lambdas read the event at click time, so handlers subscribed after construction are
        // still called, and a click with no subscribers does nothing.
        selectButton.clicked += () =>
        {
            SelectClicked?.Invoke();
        };
        editButton.clicked += () =>
        {
            EditClicked?.Invoke();
        };

        // Starting in the loading state hides the name, image, both buttons, the badge and the
        // glow until real data arrives.
        SetLoading();
    }

    /// <summary>
    /// Upper-cases the name, so a null presetName throws. It also reveals the edit button, but it
    /// leaves the spinner, select button and badge as they are for SetSelected or SetUnselected to
    /// settle.
    /// </summary>
    public void Set(string presetName, Texture2D presetImage)
    {
        avatarPresetName.text = presetName.ToUpper();
        avatarPresetImage.image = presetImage;
        editButton.style.display = DisplayStyle.Flex;
    }
    
    public void SetLoading()
    {
        avatarPresetName.text = string.Empty;
        avatarPresetImage.image = null;
        loadingSpinner.style.display = DisplayStyle.Flex;
        selectedWrapper.style.display = DisplayStyle.None;
        selectButton.style.display = DisplayStyle.None;
        editButton.style.display = DisplayStyle.None;
        underGlow.style.display = DisplayStyle.None;
    }

    /// <summary>
    /// Shows the badge and the glow and hides the select button, so a selected tile cannot be
    /// selected again. The edit button keeps whatever visibility Set gave it.
    /// </summary>
    public void SetSelected()
    {
        selectedWrapper.style.display = DisplayStyle.Flex;
        underGlow.style.display = DisplayStyle.Flex;
        loadingSpinner.style.display = DisplayStyle.None;
        selectButton.style.display = DisplayStyle.None;
    }
    
    /// <summary>
    /// The reverse of SetSelected: the select button is offered, and the badge and glow are hidden.
    /// </summary>
    public void SetUnselected()
    {
        selectButton.style.display = DisplayStyle.Flex;
        loadingSpinner.style.display = DisplayStyle.None;
        selectedWrapper.style.display = DisplayStyle.None;
        underGlow.style.display = DisplayStyle.None;
    }
}
