namespace PeldaRia.Assetbundles
{
    public static class AvatarConstants
    {
        /// <summary>
        /// Every avatar part category, as the backend names them. Part names are matched against
        /// these in order, so "head" and "body" come last: a part named for the body colour must
        /// not count as a body.
        /// </summary>
        public static readonly string[] AllCategoriesStrings =
        {
            "frame", "wheels", "jersey", "bibs", "socks", "shoes", "gloves", "helmet", "glasses", "watch", "head", "body"
        };

        /// <summary>
        /// An unknown or null category gives Other.
        /// </summary>
        public static PartType StringToPartType(string category)
        {
            switch (category)
            {
                case "frame": return PartType.BIKE_FRAME;
                case "wheels": return PartType.BIKE_WHEELS;
                case "jersey": return PartType.Jersey;
                case "bibs": return PartType.Bib_short;
                case "shoes": return PartType.Shoes;
                case "gloves": return PartType.Gloves;
                case "helmet": return PartType.Helmet;
                case "glasses": return PartType.Glasses;
                case "watch": return PartType.Accessory;
                case "head": return PartType.COLOR;
                case "body": return PartType.COLOR_MODEL;
                default: return PartType.Other;
            }
        }
    }
}
