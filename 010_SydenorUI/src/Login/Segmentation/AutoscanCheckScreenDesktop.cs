/*
 * Desktop layout: the header and subtitle are centred at the top and the three cards form a
 * centred row below them. Directional navigation links the start, manual and close buttons, and it
 * is rebuilt at Start and on every SetState call.
 */
using Sydenor.Backend.Translation;
using Sydenor.UI.Common;
using Sydenor.UI.Common.Navigation;
using Sydenor.UI.Common.Styles;
using UnityEngine;
using UnityEngine.EventSystems;
namespace Sydenor.UI.Login.Segmentation
{
    public class AutoscanCheckScreenDesktop : AutoscanCheckScreenBase
    {
        UINavigation navigation;
        protected override void Initialize()
        {
            base.Initialize();
            navigation = AddComponent<UINavigation>();
        }

        protected override void Start()
        {
            base.Start();
            UpdateNavigation();
        }

        protected override LabelStyle TitleStyle()=> LabelStyles.Display72;
       
        protected override LabelStyle SubtitleStyle()=> LabelStyles.Text32Bold;

        protected override void GetRequirementCardPosition()
        {
            RequirementCard1.Top = ConnectTrainerCheckLabel.Bottom + BiggerSpacing;
            // The row is three cards plus two gaps wide; for a 1920-wide screen, (1920 − (1656 +
            // 48)) / 2 = 108. The card width was already set through SetWidth before this call.
            RequirementCard1.Left = (Width - (RequirementCard1.Width * 3 + (Gap * 2))) / 2f;
        }

        /// <summary>
        /// The header and subtitle use the full screen width as their trim limit.
        /// </summary>
        protected override float GetHeaderTrimSize()=> Width;
        

        protected override void GetConnectHeaderPosition()
        {
            ConnectTrainerHeader.Alignment = TextAnchor.MiddleCenter;
            ConnectTrainerCheckLabel.Alignment = TextAnchor.MiddleCenter;
            ConnectTrainerHeader.Top = TopMargin;
            ConnectTrainerHeader.CenterX = Width / 2f;
        }

        protected override AutoscanCheckCardBase CreateCheckCard(string name) => global::PeldaRia.UI.UIRect.Create<AutoscanCheckCardDesktop>(transform, name);

        public override void SetState(bool isAdapterOn)
        {
            base.SetState(isAdapterOn);
            UpdateNavigation();
        }

        protected override void UpdateNavigation()
        {
            // Clearing and re-adding the nodes lets this method run repeatedly.
            navigation.Clear();

            var startNode = navigation.Add(StartScanButton.ButtonComponent);
            var manualNode = navigation.Add(ConnectManuallyButton.ButtonComponent);
            var closeNode = navigation.Add(CloseButton.ButtonComponent);

            // With an adapter on, start and manual link to each other left and right and to close
            // up and down, and start receives focus. Otherwise close becomes the default, receives
            // focus, and no links are set.
            if (controller.IsAnyAdapterOn == true)
            {
                startNode.Left(manualNode).Right(manualNode).Up(closeNode).Down(closeNode);
                manualNode.Left(startNode).Right(startNode).Up(closeNode).Down(closeNode);
                closeNode.Up(startNode).Down(startNode);

                navigation.Default = startNode;

                EventSystem.current.SetSelectedGameObject(StartScanButton.ButtonComponent.gameObject);
            }
            else
            {
                navigation.Default = closeNode;
                EventSystem.current.SetSelectedGameObject(CloseButton.ButtonComponent.gameObject);
            }

            navigation.UpdateTopology();
        }
    }
}
