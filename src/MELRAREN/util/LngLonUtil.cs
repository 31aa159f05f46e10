/*
 * Converts a BD-09 point to GCJ-02 in polar form. It subtracts a fixed offset, shrinks the radius
 * and turns the angle by tiny periodic terms, then goes back to rectangular values with latitude
 * first.
 */
using System;

namespace MELRAREN.util
{
    public class LngLonUtil
    {
        /// <summary>
        /// Baidu (BD-09) to Tencent (GCJ-02) coordinates; returns { lat, lng }.
        /// </summary>
        public static double[] map_bd2tx(double lng, double lat)
        {
            double x = lng - 0.0065;
            double y = lat - 0.006;
            double z = Math.Sqrt(x * x + y * y) - 0.00002 * Math.Sin(y * Math.PI * 3000.0 / 180.0);
            double theta = Math.Atan2(y, x) - 0.000003 * Math.Cos(x * Math.PI * 3000.0 / 180.0);
            return new double[] { z * Math.Sin(theta), z * Math.Cos(theta) };
        }
    }
}
