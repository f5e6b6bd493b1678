namespace PeldaRia.UI
{
    /// <summary>
    /// Indices of an item's neighbours in a list of selectables; -1 leaves that direction empty.
    /// </summary>
    public struct NavigationConnection
    {
        public int Up { get; set; }

        public int Down { get; set; }

        public int Left { get; set; }

        public int Right { get; set; }
    }
}
