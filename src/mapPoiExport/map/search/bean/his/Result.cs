/*
 * Mirrors the backend's listing-search reply. Result wraps a text code and message around
 * ResultData, and ResultData's Records are the rows returned. Each row repeats POIResult's fields
 * with coordinates as text, but keeps its telephone numbers as one string instead of a list.
 */
using System.Collections.Generic;

namespace mapPoiExport.map.search.bean.his
{
    /// <summary>
    /// Reply of the backend's listing search; code "200" is success.
    /// </summary>
    public class Result
    {
        /// <summary>
        /// Code is text, so success has to be compared as the string "200", not as a number.
        /// </summary>
        private string code;
        private string msg;
        private ResultData data;

        public string Code { get => code; set => code = value; }
        public string Msg { get => msg; set => msg = value; }
        public ResultData Data { get => data; set => data = value; }
    }

    public class ResultData
    {
        /// <summary>
        /// ResultData has only the record list. Any other field of the reply, such as a total, is
        /// dropped when deserializing.
        /// </summary>
        private List<ResultDataRow> records;

        public List<ResultDataRow> Records { get => records; set => records = value; }
    }

    /// <summary>
    /// Tel holds every number of the listing, comma-separated.
    /// </summary>
    public class ResultDataRow
    {
        private string id;
        private string name;
        private string provinceCode;
        private string provinceName;
        private string cityCode;
        private string cityName;
        private string districtCode;
        private string districtName;
        private string address;
        private string mapType;
        private string lat;
        private string lng;
        /// <summary>
        /// Splitting on ',' gives a list like POIResult.Tel. For example, "a,b" yields two numbers.
        /// </summary>
        private string tel;

        public string Id { get => id; set => id = value; }
        public string Name { get => name; set => name = value; }
        public string ProvinceCode { get => provinceCode; set => provinceCode = value; }
        public string ProvinceName { get => provinceName; set => provinceName = value; }
        public string CityCode { get => cityCode; set => cityCode = value; }
        public string CityName { get => cityName; set => cityName = value; }
        public string DistrictCode { get => districtCode; set => districtCode = value; }
        public string DistrictName { get => districtName; set => districtName = value; }
        public string Address { get => address; set => address = value; }
        public string MapType { get => mapType; set => mapType = value; }
        public string Lat { get => lat; set => lat = value; }
        public string Lng { get => lng; set => lng = value; }
        public string Tel { get => tel; set => tel = value; }
    }
}
