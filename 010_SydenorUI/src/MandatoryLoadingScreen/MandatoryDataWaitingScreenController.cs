/*
 * Loads mandatory user data on Start and on every retry, keeping the loading view up for at least
 * two seconds even when data arrives sooner. A false result switches the screen to its retry view.
 * A true result invokes MandatoryDataRetrieved once and then clears it, so a later reload does not
 * notify again.
 */
using Caliburn.Micro;
using PeldaRia.Utils.Threading;
using Sydenor.UI.Common.Screens;
using PeldaRia.UI;
using System;
using System.Threading;
using System.Threading.Tasks;
using Sydenor.Backend;

namespace Sydenor.UI.MandatoryLoadingScreen
{
    public class MandatoryDataWaitingScreenController : AppScreenController
    {
        private static readonly TimeSpan ScreenMinDuration = TimeSpan.FromSeconds(2);
        
        public Action<bool> MandatoryDataRetrieved { get; set; }

        private MandatoryDataWaitingScreen screen;
        private IUserContainer userContainer;

        protected override void Awake()
        {
            base.Awake();

            screen = GetComponent<MandatoryDataWaitingScreen>();
            userContainer = IoC.Get<IUserContainer>();
        }

        protected override void Start()
        {
            base.Start();
            LoadMandatoryData();
        }
        
        public void LoadMandatoryData()
        {
            InitMandatoryData().AsyncCall();
        }
        
        private async Task InitMandatoryData()
        {
            screen.ShowLoading();
            
            var ready = userContainer.MandatoryDataInit(CancellationToken.None);
            // Waits for both tasks; e.g. data ready after 0.5 s still shows loading until 2 s,
            // while a 5 s load finishes at 5 s.
            await Task.WhenAll(ready, Task.Delay(ScreenMinDuration, CancellationToken.None));
            
            // Result does not block here because WhenAll has already completed.
            if (ready.Result == false)
            {
                screen.ShowRetry();
                return;
            }
            
            MandatoryDataRetrieved?.Invoke(ready.Result);
            // Cleared after the first success so the callback runs at most once.
            MandatoryDataRetrieved = null;
        }
    }
}
