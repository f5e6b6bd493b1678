namespace PeldaRia.GeoMaths
{
    /// <summary>
    /// A point on the earth: latitude and longitude in degrees, altitude in metres.
    /// </summary>
    public struct GeoPoint
    {
        public double Latitude;
        public double Longitude;
        public double Altitude;

        public GeoPoint(double latitude, double longitude, double altitude)
        {
            Latitude = latitude;
            Longitude = longitude;
            Altitude = altitude;
        }
    }
}
