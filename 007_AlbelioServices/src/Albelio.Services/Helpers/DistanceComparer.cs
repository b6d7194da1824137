/*
 * Orders entities by great-circle distance from a point fixed at construction. SortByDistance
 * loads the whole query into memory and computes Distance for each entity, reading its Latitude
 * and Longitude through reflection. It then wraps the sorted list as a queryable again, so the
 * data source never does the ordering.
 */
using System;
using System.Linq;

namespace Albelio.Services.Helpers
{
    /// <summary>
    /// Orders entities that have a Latitude and a Longitude by their distance to a point
    /// </summary>
    public class DistanceComparer<T>
    {
        private readonly double _longitude;
        private readonly double _latitude;

        /// <summary>
        /// Takes the longitude before the latitude, the reverse of the usual order.
        /// </summary>
        public DistanceComparer(double longitude, double latitude)
        {
            _longitude = longitude;
            _latitude = latitude;
        }

        public IQueryable<T> SortByDistance(IQueryable<T> query)
        {
            return query.ToList().OrderBy(Distance).AsQueryable();
        }

        /// <summary>
        /// Great-circle distance in kilometres; entities without coordinates come last
        /// </summary>
        private double Distance(T entity)
        {
            // The properties must hold decimal or nullable decimal values; a missing property or a
            // null value gives double.MaxValue.
            var latitude = (decimal?)typeof(T).GetProperty("Latitude")?.GetValue(entity);
            var longitude = (decimal?)typeof(T).GetProperty("Longitude")?.GetValue(entity);
            if (!latitude.HasValue || !longitude.HasValue)
                return double.MaxValue;

            double Radians(double degrees) => degrees * Math.PI / 180;
            var dLat = Radians((double)latitude.Value - _latitude);
            var dLon = Radians((double)longitude.Value - _longitude);
            var a = Math.Sin(dLat / 2) * Math.Sin(dLat / 2) +
                    Math.Cos(Radians(_latitude)) * Math.Cos(Radians((double)latitude.Value)) * Math.Sin(dLon / 2) * Math.Sin(dLon / 2);
            // Haversine with an Earth radius of 6371 km: two points one degree of latitude apart
            // give a ≈ 7.6e-5 and about 111.2 km.
            return 6371 * 2 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a));
        }
    }
}
