// Plain stand-in for Plugin.Geolocator (the device's location): the fix is GEO_POSITION
// ("lat,lon"); when it is unset there is no fix and the request fails as a timed-out one does.
using System;
using System.Globalization;
using System.Threading.Tasks;
using Plugin.Geolocator.Abstractions;

namespace Plugin.Geolocator.Abstractions
{
    public class Position
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }
}

namespace Plugin.Geolocator
{
    public class CrossGeolocator
    {
        public static CrossGeolocator Current { get; } = new CrossGeolocator();

        public double DesiredAccuracy { get; set; }

        public Task<Position> GetPositionAsync(int timeoutMilliseconds)
        {
            string fix = Environment.GetEnvironmentVariable("GEO_POSITION");
            if (string.IsNullOrEmpty(fix))
                return Task.FromException<Position>(new TimeoutException("No position fix."));
            string[] parts = fix.Split(',');
            return Task.FromResult(new Position
            {
                Latitude = double.Parse(parts[0], CultureInfo.InvariantCulture),
                Longitude = double.Parse(parts[1], CultureInfo.InvariantCulture)
            });
        }
    }
}
