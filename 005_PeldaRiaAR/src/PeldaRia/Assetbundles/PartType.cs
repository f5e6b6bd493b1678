namespace PeldaRia.Assetbundles
{
    /// <summary>
    /// What an avatar part is. The AR avatar setup switches on the upper-case names; the garage
    /// views and the icon tool use the others, several of which name the same kind of part.
    /// </summary>
    public enum PartType
    {
        /// <summary>
        /// A category with no special handling.
        /// </summary>
        Other,

        /// <summary>
        /// Takes the body's colour (the head).
        /// </summary>
        COLOR,

        /// <summary>
        /// Gives its colour to every part that takes the body's colour (the body).
        /// </summary>
        COLOR_MODEL,
        BIKE_FRAME,
        BIKE_WHEELS,
        Jersey,
        Bib_short,
        Bib_long,
        Jacket,
        Shoes,
        Gloves,
        Helmet,
        Glasses,
        Eyewear,
        Mohawk,
        Accessory,
        BackAccessories,

        Body = COLOR_MODEL,
        Bike = BIKE_FRAME,
        Frameset = BIKE_FRAME,
        Wheel = BIKE_WHEELS,
        Rear_Wheel = BIKE_WHEELS,
        Top_Kit = Jersey,
        Bottom_Kit = Bib_short,
        Hat = Helmet,
        Sunglasses = Glasses,
        Accessories = Accessory,
    }
}
