/*
 * Listens for a pace partner manager's external group-adjust event and shows the outcome in the
 * adjust popup. SetTraining always unhooks the previous manager first, then hooks the new one only
 * when both training and manager are non-null. On each event, an open popup is refreshed in place.
 * Otherwise a new popup is created, filled and pushed, but only when the top screen is a
 * RouteTrainingScreen.
 */
using Sydenor.Backend.Training;
using Sydenor.Backend.Training.Riders;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.Training.PacePartnerRiders;

namespace Sydenor.UI.UIToolkit.Training.PacePartners
{
    public class PacePartnerObserver
    {
        PacePartnerManager manager;
        PacePartnerAdjustPopupScreen popupScreen;

        public PacePartnerObserver()
        {
        }

        public void SetTraining(IRealRiderTraining<BaseRouteRider> training, PacePartnerManager manager)
        {
            if (this.manager != null)
            {
                this.manager.PacePartnersGroupAdjustedExternally -= ShowPacePartnerAdjustedSummary;
            }

            if (training == null || manager == null)
            {
                this.manager = null;
                return;
            }

            this.manager = manager;
            manager.PacePartnersGroupAdjustedExternally += ShowPacePartnerAdjustedSummary;
        }

        private void ShowPacePartnerAdjustedSummary(bool increased)
        {
            if (popupScreen != null)
            {
                popupScreen.SetPartners(manager.GetPacePartners(), increased);
                return;
            }

            if (Screens.TopScreen is not RouteTrainingScreen)
            {
                return;
            }

            popupScreen = Screens.Create<PacePartnerAdjustPopupScreen>();
            popupScreen.SetPartners(manager.GetPacePartners(), increased);
            // Clearing the reference on close lets the next event create and push a fresh popup
            // rather than updating one that has already closed.
            popupScreen.OnClose += () => { popupScreen = null; };
            Screens.Push(popupScreen);
        }
    }
}
