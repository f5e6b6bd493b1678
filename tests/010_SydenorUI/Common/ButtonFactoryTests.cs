using Sydenor.UI.Common.Factories;
using UnityEngine;
using Xunit;

namespace Sydenor.Tests.SydenorUI.Common
{
    /// <summary>
    /// The buttons the factory builds, sized to their label in the button's own font.
    /// </summary>
    [Collection("EngineLoop")]
    public class ButtonFactoryTests
    {
        [Fact]
        public void ABorderedButtonIsSizedInTheSameFontAsAPlainOne()
        {
            using var rig = new UIRig();
            var plain = ButtonFactory.Create(null, "Select manually");
            var bordered = ButtonFactory.CreateWithBorder(null, "Select manually", Color.white, Color.white, Color.white, 1);

            Assert.Equal(plain.Label.Width, bordered.Label.Width);
            Assert.Equal(plain.Width, bordered.Width);
        }
    }
}
