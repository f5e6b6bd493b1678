/*
 * A test screen whose inline view holds a Details panel is pushed on the rig's stack. PartDetails
 * is built on that panel and given an item and the user's avatar setup through Set. The coins
 * balance, and the item that GetAvatarPartItemById returns, come from fakes registered before the
 * screen is made. Buttons are pressed with submit events, and the open dialog is read from the
 * screen's CurrentDialog.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Sydenor.Backend.Avatar;
using Sydenor.Backend.Avatar.Model;
using Sydenor.Backend.Coins;
using Sydenor.UI.UIToolkit;
using Sydenor.UI.UIToolkit.Common.Dialogs;
using Sydenor.UI.UIToolkit.Garage.Avatar;
using UnityEngine.UIElements;
using Xunit;

namespace Sydenor.Tests.SydenorUI.Garage
{
    public class PartsScreen : UitkScreen
    {
        public const string View =
            "<UXML><VisualElement name=\"ScreenBackground\"/><VisualElement name=\"Details\">" +
            "<Label name=\"Title\"/><Label name=\"Description\"/><Button name=\"Buy\"><Label name=\"Price\"/></Button>" +
            "<Button name=\"Equip\"/><Button name=\"Favourite\"/><VisualElement name=\"PhysicalProperties\">" +
            "<VisualElement name=\"Aero\"><VisualElement name=\"Icon\"/><Label name=\"Label\"/><Label name=\"Value\"/></VisualElement>" +
            "<VisualElement name=\"Weight\"><VisualElement name=\"Icon\"/><Label name=\"Label\"/><Label name=\"Value\"/></VisualElement>" +
            "<Label name=\"ComparedTo\"/></VisualElement></VisualElement></UXML>";
    }

    /// <summary>
    /// A garage part picked in the details panel: its price, and buying it against the coins.
    /// </summary>
    [Collection("EngineLoop")]
    public class PartDetailsTests : IDisposable
    {
        private readonly UIRig rig = new UIRig((typeof(PartsScreen), PartsScreen.View));

        public void Dispose() => rig.Dispose();

        /// <summary>
        /// Presses a button with a pooled navigation submit event, which goes back to the pool
        /// after it is sent.
        /// </summary>
        private static void Click(Button button)
        {
            using (var submit = NavigationSubmitEvent.GetPooled())
                button.SendEvent(submit);
        }

        [Fact]
        public async Task APartForSaleShowsItsPriceAndIsBoughtOnlyWithEnoughCoins()
        {
            var equipped = new AvatarPartItem { Id = "w1", Category = "wheels", Title = "Basic wheels", Owned = true };
            var aero = new AvatarPartItem
            {
                Id = "w2", Category = "wheels", Title = "Aero wheels", Price = 1500,
                AvailableColors = new AvatarColorsData { Colors = new List<string> { "#202020" } }
            };
            // GetBalance answers 900 for any argument, below the 1500 price, so the first Buy
            // cannot go through.
            rig.Services[typeof(ICoinsManager)] = Fake.Of<ICoinsManager>(("GetBalance", _ => 900));
            // The answer ignores the id, so every lookup gets the owned Basic wheels, which are
            // the wheels the setup has equipped.
            rig.Services[typeof(IUserAvatarManager)] = Fake.Of<IUserAvatarManager>(("GetAvatarPartItemById", _ => Task.FromResult(equipped)));
            var screen = rig.Manager.InstantiateScreen<PartsScreen>();
            rig.Stack.Push(screen);
            UIRig.Frames();
            var details = new PartDetails(screen.RootVisualElement.Q("Details"));
            var setup = new UserAvatarSetup { Parts = new List<AvatarPart> { new AvatarPart { Id = "w1", Category = "wheels", Color = "#ffffff" } } };
            var buy = screen.RootVisualElement.Q<Button>("Buy");

            await details.Set(aero, setup);

            // The title shows the item's Title in upper case.
            Assert.Equal("AERO WHEELS", screen.RootVisualElement.Q<Label>("Title").text);
            Assert.NotEqual(DisplayStyle.None, buy.resolvedStyle.display);
            Assert.Equal("1500", buy.Q<Label>("Price").text);

            Click(buy);
            var coinsNeeded = Assert.IsType<SimpleUitkDialog>(screen.CurrentDialog);
            // Q<Button>() without a name takes the first button under Buttons, and pressing it
            // closes the dialog.
            Click(coinsNeeded.Root.Q("Buttons").Q<Button>());
            Assert.Null(screen.CurrentDialog);

            // A balance of 2000 arrives on the messenger and a frame runs, so the next Buy opens
            // the confirmation instead.
            rig.Messenger.PublishOnUIThread(new CoinsUpdatedMessage(2000));
            UIRig.Frames();
            Click(buy);
            var confirmation = Assert.IsType<PurchaseConfirmationDialog>(screen.CurrentDialog);
            // n0 formats with group separators in the current culture, 1,500 under an English one,
            // and the expected text is formatted the same way.
            Assert.Equal(1500.ToString("n0"), confirmation.Root.Q<Label>("CoinsAmount").text);
            Assert.Equal("Aero wheels", confirmation.Root.Q<Label>("PartName").text);
            Click(confirmation.Root.Q<Button>("CancelButton"));
            Assert.Null(screen.CurrentDialog);

            // An owned part has nothing to buy.
            aero.Owned = true;
            await details.Set(aero, setup);
            Assert.Equal(DisplayStyle.None, buy.resolvedStyle.display);
        }

        [Fact]
        public async Task APartFromACategoryWithNothingEquippedIsShownAndBought()
        {
            // The setup lists only wheels, so the helmet's category has nothing equipped.
            var helmet = new AvatarPartItem
            {
                Id = "h2", Category = "helmet", Title = "Aero helmet", Price = 500,
                AvailableColors = new AvatarColorsData { Colors = new List<string> { "#202020" } }
            };
            var wheels = new AvatarPartItem { Id = "w1", Category = "wheels", Title = "Basic wheels", Owned = true };
            // 900 covers the 500 price, so Buy goes straight to the confirmation dialog.
            rig.Services[typeof(ICoinsManager)] = Fake.Of<ICoinsManager>(("GetBalance", _ => 900));
            rig.Services[typeof(IUserAvatarManager)] = Fake.Of<IUserAvatarManager>(("GetAvatarPartItemById", _ => Task.FromResult(wheels)));
            var screen = rig.Manager.InstantiateScreen<PartsScreen>();
            rig.Stack.Push(screen);
            UIRig.Frames();
            var details = new PartDetails(screen.RootVisualElement.Q("Details"));
            var setup = new UserAvatarSetup { Parts = new List<AvatarPart> { new AvatarPart { Id = "w1", Category = "wheels", Color = "#ffffff" } } };

            // The equipped wheels are shown first and then the helmet, so the second Set runs on a
            // panel that already holds a part.
            await details.Set(wheels, setup);
            await details.Set(helmet, setup);

            Assert.Equal("AERO HELMET", screen.RootVisualElement.Q<Label>("Title").text);
            Click(screen.RootVisualElement.Q<Button>("Buy"));
            var confirmation = Assert.IsType<PurchaseConfirmationDialog>(screen.CurrentDialog);
            Assert.Equal("Aero helmet", confirmation.Root.Q<Label>("PartName").text);
        }
    }
}
