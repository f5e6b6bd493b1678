/*
 * Runs a garage screen where the user previews and switches their avatar between male and female
 * and picks a body color, then saves on close. LoadAvatar fills the original setup, gender and
 * color and prepares a preview setup for the other gender. SelectGender and the color slider
 * change only the preview and the selected fields. Close, reached by the back button or Escape,
 * hides the controls and runs Save, which compares the selections with the originals. It then
 * publishes messages for each change before navigating to the garage main screen.
 */
using System.Threading.Tasks;
using Sydenor.Backend.Avatar;
using Sydenor.Backend.Avatar.Model;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Common.Navigation;
using Sydenor.UI.UIToolkit.Garage.Avatar;
using PeldaRia.Utils.Threading;
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Common.Models;
using Sydenor.UI.UIToolkit.Common.Elements;
using UnityEngine.UIElements;
using Caliburn.Micro;
using System.Linq;
using UnityEngine;
using Sydenor.UI.UIToolkit.Garage.Menu;
using PeldaRia.Utils;
using Sydenor.Backend.ContentProvider;

namespace Sydenor.UI.UIToolkit.Garage
{
    public class GenderSelectionScreen : UitkScreen, IScaling<DashboardScaling>
	{
		private MenuButton backButton;
		private LoadingSpinner loadingSpinner;
		
		private VisualElement maleAvatar;
		private Label maleLabel;
		private Button selectMaleButton;
		
		private VisualElement femaleAvatar;
		private Label femaleLabel;
		private Button selectFemaleButton;
		
		private ColorSlider colorSlider;
		private AvatarView avatarView;
		
		IAvatarInfoManager avatarInfoManager;
		IUserAvatarManager userAvatarManager;

		/// <summary>
		/// The original gender and color stay fixed after loading, and Save compares the selected
		/// values against them to decide what to persist.
		/// </summary>
		private AvatarGenderItem originalGender;
		private string selectedGender;

		private string originalColor;
		private string selectedColor;

		/// <summary>
		/// otherGenderSetup is only ever shown in the preview; otherGenderPreset stays null unless
		/// the user has a custom preset for the other gender.
		/// </summary>
		private UserAvatarSetup originalAvatarSetup;
		private UserAvatarSetup otherGenderSetup;
		private AvatarGaragePresetData otherGenderPreset;

		/// <summary>
		/// avatarLoaded is false until LoadAvatar finishes and gates both saving and live
		/// recoloring; saving keeps repeated Close calls from starting a second save.
		/// </summary>
		private bool avatarLoaded;
		private bool saving;
		
		protected override void Awake()
		{
			base.Awake();

			avatarInfoManager = IoC.Get<IAvatarInfoManager>();
			userAvatarManager = IoC.Get<IUserAvatarManager>();
		}

		protected override void LoadViews()
		{
			base.LoadViews();

			backButton = root.AssertQ<MenuButton>("BackButton");
			backButton.Set(null, "Images/Vector/icon-arrow-left", default);
			// Click and navigation-submit both go through Close, so the saving guard covers either
			// input.
			backButton.RegisterCallback<ClickEvent>(_ => Close());
			backButton.RegisterCallback<NavigationSubmitEvent>(_ => Close());
				
			loadingSpinner = root.AssertQ<LoadingSpinner>("LoadingSpinner");
			loadingSpinner.SetDisplay(false);
				
			colorSlider = root.AssertQ<ColorSlider>("ColorSlider");
			colorSlider.SelectedColorChanged = SelectedColorChanged;
				
			maleAvatar = root.AssertQ("MaleAvatar");
			maleLabel = maleAvatar.AssertQ<Label>("Label");
			selectMaleButton = maleAvatar.AssertQ<Button>("SelectButton");
			
			// AsyncCall starts the task without awaiting it, so the click handler returns at once.
			selectMaleButton.Clicked(() => SelectGender("male").AsyncCall());
				
			femaleAvatar = root.AssertQ("FemaleAvatar");
			femaleLabel = femaleAvatar.AssertQ<Label>("Label");
			selectFemaleButton = femaleAvatar.AssertQ<Button>("SelectButton");;
			
			selectFemaleButton.Clicked(() => SelectGender("female").AsyncCall());
				
			// Each avatar load hides part details; once loaded, ReScan is also called.
			avatarView = new AvatarView(root.AssertQ("AvatarView"))
			{
				LoadingAvatar = () => avatarView.ShowPartDetails(false),
				AvatarLoaded = () =>
				{
					avatarView.ShowPartDetails(false);
					ReScan();
				}
			};
			
			// Loading runs in the background; a Close before it completes saves nothing because
			// avatarLoaded is still false.
			LoadAvatar().AsyncCall();
		}
		
		public override void OnEscape()
		{
			Close();
		}

		public override void Close()
		{
			if (saving)
			{
				return;
			}

			saving = true;
			RenderedRiderModelView.DestroySharedInstanceImmediate();
			SaveAndClose().AsyncCall();
		}

		private async Task SaveAndClose()
		{
			loadingSpinner.SetDisplay(true);
			colorSlider.visible = false;
			avatarView.SetDisplay(false);
			selectMaleButton.SetDisplay(false);
			selectFemaleButton.SetDisplay(false);
			maleAvatar.SetDisplay(false);
			femaleAvatar.SetDisplay(false);
			
			// A failed save lets a later Close try again.
			try
			{
				await Save();
			}
			finally
			{
				saving = false;
			}
			base.Close();
			Screens.NavigateTo(new BasicScreenAddress(ScreenType.GarageMain));
		}

		private async Task Save()
		{
			// Returns early when loading never finished or neither gender nor color differs, so
			// closing an unchanged screen makes no backend call.
			if (!avatarLoaded || (selectedGender == originalGender.Code && selectedColor == originalColor))
			{
				return;
			}

			var genderChanged = selectedGender != originalGender.Code;

			// Prefer the user's own garage preset for the other gender; fall back to that gender's
			// default preset only when no custom preset exists for that gender.
			if (genderChanged)
			{
				if (otherGenderPreset != null)
				{
					await userAvatarManager.SaveAndGetCurrentAvatarSetupAsync(builder => builder.WithGaragePreset(otherGenderPreset));
				}
				else
				{
					var defaultPreset = await userAvatarManager.GetDefaultPresetForGender(selectedGender);
					await userAvatarManager.SaveAndGetCurrentAvatarSetupAsync(builder => builder.WithPreset(defaultPreset));
				}
				// Published once per gender change, after the new preset has been saved.
				messenger.PublishOnUIThread(new AvatarGenderChangedMessage());
			}
			
			if (selectedColor != originalColor)
			{
				UserAvatarSetup setup;

				// When both gender and color changed, the new gender's preset is saved again to
				// get the setup that the color is then applied to; otherwise the originally loaded
				// setup is recolored.
				if (genderChanged)
				{
					if (otherGenderPreset != null)
					{
						setup = await userAvatarManager.SaveAndGetCurrentAvatarSetupAsync(builder => builder.WithGaragePreset(otherGenderPreset));
					}
					else
					{
						var defaultPreset = await userAvatarManager.GetDefaultPresetForGender(selectedGender);
						setup = await userAvatarManager.SaveAndGetCurrentAvatarSetupAsync(builder => builder.WithPreset(defaultPreset));
					}
				}
				else
				{
					setup = originalAvatarSetup;
				}
				
				var builder = new UserAvatarSetupBuilder(setup);

				// The body part keeps its existing Id and only its color changes; First throws if
				// the setup has no body part.
				builder.WithChangedPart(new UserAvatarPartItem
				{
					Category = "body",
					Id = setup.Parts.First(p => p.Category == "body").Id,
					Color = selectedColor
				});

				setup = builder.Build();

				// A Started message goes out before the save, followed by Done with the setup the
				// manager returns, or Failed.
				var message = new UserAvatarSetupChangedMessage(setup,
					originalAvatarSetup,
					UserAvatarSetupChangedMessage.Status.Started);
				
				messenger.PublishOnUIThread(message);
			
				try
				{
					setup = await avatarInfoManager.SetCurrentAvatarSetupAsync(setup);
					
					message = new UserAvatarSetupChangedMessage(setup, 
						originalAvatarSetup,
						UserAvatarSetupChangedMessage.Status.Done);
					messenger.PublishOnUIThread(message);
				}
				catch
				{
					message = new UserAvatarSetupChangedMessage(setup, 
						originalAvatarSetup,
						UserAvatarSetupChangedMessage.Status.Failed);
					messenger.PublishOnUIThread(message);
				}
			}
		}

		private void SelectedColorChanged(AvatarPartItem item, Color color)
		{
			// The choice is stored even before loading ends, but the preview is only tinted once
			// the avatar is loaded.
			selectedColor = color.ToUnityColorString();

			if (!avatarLoaded)
			{
				return;
			}
				
			// Body and head get the same color so the preview skin matches.
			avatarView.SetColor("body", color);
			avatarView.SetColor("head", color);
		}


		private async Task LoadAvatar()
		{
			avatarLoaded = false;
			
			loadingSpinner.SetDisplay(true);
			colorSlider.visible = false;
			avatarView.SetDisplay(false);

			originalAvatarSetup = await userAvatarManager.GetCurrentUserAvatarSetupAsync();
			
			var body = await userAvatarManager.GetCurrentSetupPartAsync("body");
			
			originalColor = body.Color;
			
			// The slider starts at the body part's stored color.
			colorSlider.Set(await userAvatarManager.GetAvatarPartItemById(body.Id),
				originalColor.ToUnityColor());
			
			originalGender = await userAvatarManager.GetUserAvatarGenderAsync();
			selectedGender = originalGender.Code;
			var maleSelected = originalGender.Code == "male";

			var genderPresets = await avatarInfoManager.GetCustomUserAvatarPresetsAsync();

			// With no custom preset for the other gender, otherGenderPreset stays null, and Save
			// then uses the default preset for the new gender.
			if (genderPresets.IsNullOrEmpty() || !genderPresets.Any(p => p.Gender == (maleSelected ? "female" : "male")))
			{
				var preset = await userAvatarManager.GetDefaultPresetForGender(maleSelected ? "female" : "male");
				otherGenderSetup = new UserAvatarSetupBuilder()
					.WithPreset(preset)
					.Build();
			}
			else
			{
				// Custom presets here include one for the other gender, so First finds it.
				otherGenderPreset = genderPresets.First(p => p.Gender == (maleSelected ? "female" : "male"));
				otherGenderSetup = new UserAvatarSetupBuilder()
					.WithGaragePreset(otherGenderPreset)
					.Build();
			}

			// Width is derived from the resolved height, for example a height of 342 gives 342 /
			// 1.71 = 200.
			var avatarHeight = maleAvatar.Q("ModelView").resolvedStyle.height;
			var avatarWidth = avatarHeight / 1.71f;
			
			maleAvatar.Q("ModelView").style.width = avatarWidth;
			femaleAvatar.Q("ModelView").style.width = avatarWidth;

			avatarView.Root.style.height = avatarHeight;
			avatarView.Root.style.width = avatarWidth;
			
			avatarView.LoadAvatar(originalAvatarSetup);

			// The current gender's label uses the default text color and the other uses the muted
			// color.
			maleLabel.style.color = maleSelected ? Colors.Design3.Text.Default : Colors.Design3.Text.Muted;
			femaleLabel.style.color = !maleSelected ? Colors.Design3.Text.Default : Colors.Design3.Text.Muted;
			
			// The select button and card are shown only for the gender not currently selected.
			selectMaleButton.SetDisplay(!maleSelected);
			selectFemaleButton.SetDisplay(maleSelected);
			
			maleAvatar.SetDisplay(!maleSelected);
			femaleAvatar.SetDisplay(maleSelected);
				
			loadingSpinner.SetDisplay(false);
			avatarView.SetDisplay(true);
			colorSlider.visible = true;

			avatarLoaded = true;
		}
		
		private async Task SelectGender(string gender)
		{
			// Selecting the gender already chosen does nothing, so the preview is not reloaded.
			if (selectedGender == gender)
			{
				return;
			}

			selectedGender = gender;
			
			// Returning to the original gender reloads the originally loaded setup rather than a
			// rebuilt one.
			avatarView.LoadAvatar(gender == originalGender.Code ? originalAvatarSetup : otherGenderSetup);
			
			var maleSelected = gender == "male";
			selectMaleButton.SetDisplay(!maleSelected);
			selectFemaleButton.SetDisplay(maleSelected);
			
			maleAvatar.SetDisplay(!maleSelected);
			femaleAvatar.SetDisplay(maleSelected);
		}

		protected override void SetUpNavigation(INavigationSetup navigation)
		{
			// Focus starts on the back button.
			navigation.Default = backButton;
			// Every focusable element gets the root as its neighbour in all four directions.
			foreach (var element in root.Query().Where(x => x.focusable).ToList())
			{
				element.Navigation(navigation)
					.Left(root)
					.Right(root)
					.Up(root)
					.Down(root);
			}
		}
	}
}
