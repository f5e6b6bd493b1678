namespace SoldeTia.Bff.Model.Response
{
    public enum GroupMessageboardEntryType
    {
        /// <summary>
        /// User is the default value, 0.
        /// </summary>
        User = 0,
        System = 1,

        // Other names of the types above (same values), as the app's code names them.
        UserMessage = User,
        SystemMessage = System,
    }
}
