/*
 * This is the common shape that each map's reply is converted into. Tencent's search, for example,
 * fills one of these per item with codes, names, coordinates as text and telephone numbers as a
 * list. save serializes the whole object with Newtonsoft.Json and posts it to the listing-add
 * endpoint under SysSet.API_BASE_URL.
 */
using mapPoiExport.config;
using mapPoiExport.util;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace mapPoiExport.map.search.bean
{
    /// <summary>
    /// One listing found by a search.
    /// </summary>
    public class POIResult
    {
        private string id;
        private string mapType;
        private string name;
        private string provinceCode;
        private string provinceName;
        private string cityCode;
        private string cityName;
        private string districtCode;
        private string districtName;
        private string address;
        /// <summary>
        /// Lat and Lng are kept as text. The Tencent search builds them by appending "" to the
        /// doubles.
        /// </summary>
        private string lat;
        private string lng;
        private string keyword;
        private List<string> tel;

        public string Id { get => id; set => id = value; }
        public string MapType { get => mapType; set => mapType = value; }
        public string Name { get => name; set => name = value; }
        public string ProvinceCode { get => provinceCode; set => provinceCode = value; }
        public string ProvinceName { get => provinceName; set => provinceName = value; }
        public string CityCode { get => cityCode; set => cityCode = value; }
        public string CityName { get => cityName; set => cityName = value; }
        public string DistrictCode { get => districtCode; set => districtCode = value; }
        public string DistrictName { get => districtName; set => districtName = value; }
        public string Address { get => address; set => address = value; }
        public string Lat { get => lat; set => lat = value; }
        public string Lng { get => lng; set => lng = value; }
        public string Keyword { get => keyword; set => keyword = value; }
        public List<string> Tel { get => tel; set => tel = value; }

        /// <summary>
        /// Uploads this listing to the shared store that the keyless search reads.
        /// </summary>
        public void save()
        {
            // The reply body is read and then discarded. Only a failure of the request itself,
            // which GetResponse raises as an exception, reaches the caller.
            new HttpHelper().HTTPJsonPost(SysSet.API_BASE_URL + "/public/mapdata/add", JsonConvert.SerializeObject(this));
        }
    }
}
