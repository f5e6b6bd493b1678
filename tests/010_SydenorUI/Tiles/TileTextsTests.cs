using System.Collections.Generic;
using System.Linq;
using SoldeTia.Bff.Model.Response;
using Sydenor.Backend.ContentProvider.Container;
using Sydenor.Backend.QuestLog.Model;
using Sydenor.Start;
using Sydenor.UI.UIToolkit.Common.Elements.Tiles;
using UnityEngine;
using UnityEngine.UIElements;
using Xunit;

namespace Sydenor.Tests.SydenorUI.Tiles
{
    /// <summary>
    /// A tile's static texts (its view's binding-path labels) as the tile factory builds it for a lazy
    /// list, after its screen's translation pass.
    /// </summary>
    [Collection("EngineLoop")]
    public class TileTextsTests
    {
        [Fact]
        public void TheExploreTileShowsItsTitle()
        {
            using var rig = new UIRig();
            var assets = new GameObject("Tiles");
            Views.Fill(assets.AddComponent<UitkTileAssets>(), "Tiles");
            try
            {
                var tile = UitkTileAssets.CreateFromViewModel(new QuestLogViewModel(new List<QuestContractData>()), TileSizeType.Huge);

                Assert.Contains("Explore Sydenor", tile.Root.Query<Label>().ToList().Select(label => label.text));
            }
            finally
            {
                Object.DestroyImmediate(assets);
            }
        }
    }
}
