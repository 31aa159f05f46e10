/*
 * Mirrors Tencent's place-search JSON. Result has a numeric status, a message and the data list.
 * Each ResultItem carries the id, title, address, telephone text, a Location point and an AdInfo
 * with the administrative code and the province, city and district names. TengXunMapOperation
 * copies these into POIResult.
 */
using mapPoiExport.map.bean;
using System.Collections.Generic;

namespace mapPoiExport.map.search.bean.tengxun
{
    /// <summary>
    /// Reply of Tencent's place search; status 0 is success.
    /// </summary>
    public class Result
    {
        private int status;
        private string message;
        private List<ResultItem> data;

        public int Status { get => status; set => status = value; }
        public string Message { get => message; set => message = value; }
        public List<ResultItem> Data { get => data; set => data = value; }
    }

    /// <summary>
    /// Tel holds the numbers separated by ';'.
    /// </summary>
    public class ResultItem
    {
        private string id;
        /// <summary>
        /// Title is the listing's name, which the search copies into POIResult.Name.
        /// </summary>
        private string title;
        private string address;
        private string tel;
        private Location location;
        /// <summary>
        /// The field keeps the underscore so it matches the reply's ad_info key. It may be null,
        /// and the search checks for that.
        /// </summary>
        private AdInfo ad_info;

        public string Id { get => id; set => id = value; }
        public string Title { get => title; set => title = value; }
        public string Address { get => address; set => address = value; }
        public string Tel { get => tel; set => tel = value; }
        public Location Location { get => location; set => location = value; }
        public AdInfo Ad_info { get => ad_info; set => ad_info = value; }
    }

    public class AdInfo
    {
        private string adcode;
        private string province;
        private string city;
        private string district;

        public string Adcode { get => adcode; set => adcode = value; }
        public string Province { get => province; set => province = value; }
        public string City { get => city; set => city = value; }
        public string District { get => district; set => district = value; }
    }
}
