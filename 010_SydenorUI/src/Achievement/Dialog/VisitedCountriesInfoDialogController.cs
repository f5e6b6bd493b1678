/*
 * Loads the user's visited countries for the dialog it is attached to. Awake finds the dialog and
 * resolves the CareerManager from the IoC container, Start triggers the first load, and the
 * dialog's retry calls the same load again.
 */
using Caliburn.Micro;
using Sydenor.Backend.Achievement.Model;
using Sydenor.Backend.Career;
using PeldaRia.UI;
using PeldaRia.UI.Controller;
using System.Collections.Generic;

namespace Sydenor.UI.Achievement.Dialog
{
    public class VisitedCountriesInfoDialogController : ViewController
    {
        private VisitedCountriesInfoDialog view;
        private CareerManager careerManager;

        protected override void Awake()
        {
            base.Awake();
            view = GetComponent<VisitedCountriesInfoDialog>();

            careerManager = IoC.Get<CareerManager>();
        }

        protected override void Start()
        {
            base.Start();
            LoadCountries();
        }

        /// <summary>
        /// Puts the dialog into the loading state, awaits the manager and passes the result to
        /// SetData, which shows the error overlay for a null or empty list. If the component was
        /// destroyed during the wait, the result is dropped.
        /// </summary>
        public async void LoadCountries()
        {
            view.ToggleErrorView(false);
            view.ToggleLoadingView(true);

            List<AchievementCountry> items = await careerManager.LoadUserVisitedCountriesAsync();

            if (IsDestroyed)
            {
                return;
            }

            view.SetData(items);
        }
    }
}
