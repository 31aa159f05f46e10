/*
 * A latitude/longitude pair of doubles. The Baidu and Tencent reply types nest their point in this
 * shape.
 */
namespace mapPoiExport.map.bean
{
    public class Location
    {
        private double lat;
        private double lng;

        public double Lat { get => lat; set => lat = value; }
        public double Lng { get => lng; set => lng = value; }
    }
}
