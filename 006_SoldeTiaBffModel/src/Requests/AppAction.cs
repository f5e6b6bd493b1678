namespace SoldeTia.Bff.Model.Requests
{
    /// <summary>
    /// Starts at 1, so a default of 0 matches no action.
    /// </summary>
    public enum AppAction
    {
        TrainerConnected = 1,
        GarageVisited = 2,
        RidersPortalOpened = 3,
        AppTourFinished = 4,
        TutorialFinished = 5,

        // Other names of the actions above (same values), as the app's code names them.
        ConnectTrainer = TrainerConnected,
        VisitGarage = GarageVisited,
        OpenRidersPortal = RidersPortalOpened,
        FinishAppTour = AppTourFinished,
        FinishTutorial = TutorialFinished,
        // The riders portal opened in the browser by show-riders-portal (the quest log's goal for it).
        BFFExternalBrowserLoad = RidersPortalOpened,
    }
}
