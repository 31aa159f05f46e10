/*
 * Mirrors the JSON of Baidu's place search so it can be deserialized. Result holds the status,
 * message and result type, with a list of ResultItem. Each item is one listing: uid, province,
 * city and area names, address, a Location point and a single telephone string.
 */
using mapPoiExport.map.bean;
using System.Collections.Generic;

namespace mapPoiExport.map.search.bean.baidu
{
    /// <summary>
    /// Reply of Baidu's place search; status 0 is success.
    /// </summary>
    public class Result
    {
        private int status;
        private string message;
        /// <summary>
        /// The field keeps the underscore so that Result_type matches the reply's result_type key.
        /// </summary>
        private string result_type;
        private List<ResultItem> results;

        public int Status { get => status; set => status = value; }
        public string Message { get => message; set => message = value; }
        public string Result_type { get => result_type; set => result_type = value; }
        public List<ResultItem> Results { get => results; set => results = value; }
    }

    public class ResultItem
    {
        private string uid;
        private string name;
        private string province;
        private string city;
        private string area;
        private string address;
        /// <summary>
        /// Reuses the shared Location pair of doubles, the same type that Tencent's items use.
        /// </summary>
        private Location location;
        private string telephone;

        public string Uid { get => uid; set => uid = value; }
        public string Name { get => name; set => name = value; }
        public string Province { get => province; set => province = value; }
        public string City { get => city; set => city = value; }
        public string Area { get => area; set => area = value; }
        public string Address { get => address; set => address = value; }
        public Location Location { get => location; set => location = value; }
        public string Telephone { get => telephone; set => telephone = value; }
    }
}
