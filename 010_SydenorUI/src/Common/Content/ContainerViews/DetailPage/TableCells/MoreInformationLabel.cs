/*
 * Shows a muted, translated text label followed by a text-link button that opens an external web
 * page when clicked. The button is placed just after the label's right edge during initialization,
 * and each layout pass stretches both children to this rect's height.
 */
using Sydenor.Backend.Translation;
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Common.Factories;
using Sydenor.UI.Common.Styles;
using Sydenor.UI.Common.Buttons;
using PeldaRia.Common;
using PeldaRia.UI;
using TMPro;
using UnityEngine;

namespace Sydenor.UI.Common.Content.ContainerViews.DetailPage.TableCells
{
    public class MoreInformationLabel : UIRect
    {
        private UILabel label;
        private SimpleButton button;

        protected override void Initialize()
        {
            base.Initialize();

            label = LabelFactory.Design3.Create(transform, "infoLabel", LabelStyles.Text24, Colors.Design3.Text.Muted, I18n.Get("MoreInformationOnLabel"));
            button = ButtonFactory.Design3.Create(transform, "infoLabel", ButtonStyles.TextLinkButton, " homepage.example", action: () => {
                UIUtils.OpenUrl("https://homepage.example/");
            });
            // The button is positioned only here; LayoutChildren adjusts heights alone, so this
            // horizontal offset is not recomputed later.
            button.Left = label.Right;
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();

            label.Height = button.Height = Height;
        }
    }
}
