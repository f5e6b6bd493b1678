namespace SoldeTia.Bff.Model.Content
{
    /// <summary>
    /// Values are explicit from 11 on and are not in declaration order. Tile to ShowMoreTile take 1
    /// to 7, and 8 to 10 have no member.
    /// </summary>
    public enum ContentDataContainerType
    {
        Unknown = 0,
        Tile,
        Header,
        Buttons,
        Table,
        Chart,
        WorkoutUpload,
        ShowMoreTile,
        /// <summary>
        /// Video is 12 even though it is declared after EventCreate, which is 13. The numeric value
        /// counts, not the order of the lines.
        /// </summary>
        RouteProfile = 11,
        EventCreate = 13,
        Video = 12, // for the moment adding to legacy model
        Map = 14,
        Progress =15,
        Upgrade = 16,
        SocialGetStarted = 17,
        DescriptionViewModel = 18,
        Achievement = 19,

        // Other names the content parsers and container builders use for the same containers.
        TileViewModel = Tile,
        PreviewCard = Tile,
        WeeklyGoals_TileView = Tile,
        HeaderViewModel = Header,
        WeeklyGoals_HeaderView = Header,
        ButtonsViewModel = Buttons,
        ButtonGroup = Buttons,
        WeeklyGoals_TableView = Table,
        Profile = RouteProfile,
        RouteProfileViewModel = RouteProfile,
        FullMap = Map,
        ProgressViewModel = Progress,
        TrackProgress = Progress,
        RewardsViewModel = Upgrade
    }
}
