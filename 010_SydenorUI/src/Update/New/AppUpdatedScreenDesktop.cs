/*
 * Adds directional navigation to the what's-new screen. The navigation graph is rebuilt from
 * scratch after Set and after each SetFeature, because the selected button and the try button's
 * visibility both change the links.
 */
using System.Collections.Generic;
using System.Linq;
using Sydenor.Backend.Updater;
using Sydenor.UI.Common;
using Sydenor.UI.Common.Navigation;
using Sydenor.UI.Common.Screens;
using UnityEngine;

namespace Sydenor.UI.Update.New
{
    public class AppUpdatedScreenDesktop : AppUpdatedScreenBase, INavigableScreen
    {
        private UINavigation navigation;

        protected override void Initialize()
        {
            base.Initialize();
            navigation = AddComponent<UINavigation>();
        }

        public override void Set(List<WhatsNewEntry> features)
        {
            base.Set(features);
            UpdateNavigation();
        }

        protected override void SetFeature(WhatsNewEntry feature)
        {
            base.SetFeature(feature);
            UpdateNavigation();
        }

        public void UpdateNavigation()
        {
            // Clearing first means each rebuild starts from nothing, with the close node as the
            // default.
            navigation.Clear();

            var nodeClose = navigation.Add(closeButton.ButtonComponent);
            navigation.Default = nodeClose;

            var featureButtonNodes = new List<Node>();
            foreach (var featureButton in featureButtons)
            {
                featureButtonNodes.Add(navigation.Add(featureButton.ButtonComponent));
            }

            // With no feature buttons, or none selected, only the close node is registered and
            // linked.
            if (featureButtonNodes.Count == 0)
            {
                navigation.UpdateTopology();
                return;
            }

            var selectedFeatureButton = featureButtons.FirstOrDefault(fb => fb.Selected);
            var selectedFeatureButtonIndex = featureButtons.IndexOf(selectedFeatureButton);
            if (selectedFeatureButtonIndex < 0)
            {
                navigation.UpdateTopology();
                return;
            }

            // From close, down goes to the first feature and left goes to the selected one.
            nodeClose.Down(featureButtonNodes.First())
                .Left(featureButtonNodes[selectedFeatureButtonIndex]);

            var nodeTryButton = tryButton.Active ? navigation.Add(tryButton.ButtonComponent) : null;

            // Buttons chain up and down in list order; the first goes up to close and the last has
            // no down link. Right goes to the try button when it is active, otherwise to close.
            for (var i = 0; i < featureButtonNodes.Count; i++)
            {
                featureButtonNodes[i].Up(i == 0 ? nodeClose : featureButtonNodes[i - 1])
                    .Right(nodeTryButton ?? nodeClose)
                    .Down(i == featureButtonNodes.Count - 1 ? null : featureButtonNodes[i + 1]);
            }

            if (nodeTryButton != null)
            {
                // Left from the try button returns to the selected feature rather than the first
                // one.
                nodeTryButton.Left(featureButtonNodes[selectedFeatureButtonIndex])
                    .Up(nodeClose)
                    .Right(nodeClose);
            }

            navigation.UpdateTopology();
        }
    }
}
