/*
 * Renders one row of the trainer list: a bold white name label on the left and a small green
 * select button on the right, each inset 22 units from its edge. A click on the button goes
 * through OnPointerClick, as if the row itself were clicked.
 */
using PeldaRia.UI;
using PeldaRia.UI.ListView;
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Common.Factories;
using Sydenor.Backend.Translation;
using UnityEngine.EventSystems;

namespace Sydenor.UI.Device.ClassicTrainers
{
    public class TrainerView : UIListViewItem
    {
	    /// <summary>
	    /// Row height that TrainersListViewDataSource reports for every item.
	    /// </summary>
	    public const int ViewHeight = 45;
	    
	    public UILabel TrainerNameLabel;
	    private UIButton selectButton;

	    protected override void Initialize()
	    {
		    base.Initialize();

		    TrainerNameLabel = LabelFactory.Create(transform, 19, Fonts.WorkSansBold);
		    TrainerNameLabel.Color = Colors.White;

		    selectButton = ButtonFactory.CreateGreen(transform, I18n.General.Get("selectButton").ToUpper(), null, ButtonSize.Small, ButtonStyle.Plain);
		    selectButton.Width = 73f;
		    selectButton.MinWidth = 73f;
		    selectButton.MaxWidth = 150f;
		    selectButton.SetPreferredWidth();
		    selectButton.OnClick.AddListener(() => OnPointerClick(null));
	    }

	    public void SetTrainerName(string trainerName)
	    {
		    TrainerNameLabel.Text = trainerName;
		    // Trimming resizes the label, so a new layout pass is requested.
		    TrainerNameLabel.TrimSize();
		    NeedsLayoutChildren = true;
	    }

	    protected override void LayoutChildren()
	    {
		    base.LayoutChildren();
		    TrainerNameLabel.Layout(0, 0.5f, 0, 0.5f, 22, 0, 0, 0);
		    selectButton.Layout(1, 0.5f, 1, 0.5f, 0, 0, 22, 0);
	    }
    }
}
