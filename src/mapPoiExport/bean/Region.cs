/*
 * Holds one region record: ids, a parent id, a depth, names, postal and city codes, and a
 * longitude/latitude pair, each exposed through a get/set property over a private field. A shared
 * static list can hold a collection of these records.
 */
using System.Collections.Generic;

namespace mapPoiExport.bean
{
    public partial class Region
    {
        private string id;
        private string geocode;
        private string name;
        private string parent_id;
        private string short_name;
        private int depth;
        private string merger_name;
        private string city_code;
        private string zip_code;
        /// <summary>
        /// Longitude and latitude are plain doubles, and their setters do no range check.
        /// </summary>
        private double lng;
        private double lat;
        /// <summary>
        /// Static, so one list is shared by all instances; it starts as null, so readers must check
        /// it before use.
        /// </summary>
        public static List<Region> list = null;
        public string Name { get => name; set => name = value; }
        public string Id { get => id; set => id = value; }
        public string Geocode { get => geocode; set => geocode = value; }
        public int Depth { get => depth; set => depth = value; }
        public double Lng { get => lng; set => lng = value; }
        public double Lat { get => lat; set => lat = value; }
        public string Parent_id { get => parent_id; set => parent_id = value; }
        public string Short_name { get => short_name; set => short_name = value; }
        public string City_code { get => city_code; set => city_code = value; }
        public string Zip_code { get => zip_code; set => zip_code = value; }
        public string Merger_name { get => merger_name; set => merger_name = value; }

    }
}
