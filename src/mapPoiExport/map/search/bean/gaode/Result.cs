/*
 * Mirrors Gaode's place-search JSON in two shapes: SimpleResult for status, info and count, and
 * Result for the pois list. Each Poi keeps the province, city and district codes and names. The
 * point is kept as one text field, and telephone and address are kept as loosely typed values.
 */
using System.Collections.Generic;

namespace mapPoiExport.map.search.bean.gaode
{
    /// <summary>
    /// Status and count of Gaode's reply, read before the listings; status 1 is success.
    /// </summary>
    public class SimpleResult
    {
        private int status;
        private string info;
        private int count;

        public int Status { get => status; set => status = value; }
        public string Info { get => info; set => info = value; }
        public int Count { get => count; set => count = value; }
    }

    public class Result
    {
        private List<Poi> pois;

        public List<Poi> Pois { get => pois; set => pois = value; }
    }

    /// <summary>
    /// Tel and Address come as text, or as an empty array when there are none.
    /// </summary>
    public class Poi
    {
        private string id;
        private string name;
        private string pcode;
        private string pname;
        private string citycode;
        private string cityname;
        private string adcode;
        private string adname;
        /// <summary>
        /// Holds longitude then latitude as one string separated by a comma, so it must be split
        /// and parsed before use.
        /// </summary>
        private string location;
        /// <summary>
        /// Typed as object so that both a string and an empty JSON array can be deserialized.
        /// Callers must test the runtime type before reading the numbers.
        /// </summary>
        private object tel;
        private object address;

        public string Id { get => id; set => id = value; }
        public string Name { get => name; set => name = value; }
        public string Pcode { get => pcode; set => pcode = value; }
        public string Pname { get => pname; set => pname = value; }
        public string Citycode { get => citycode; set => citycode = value; }
        public string Cityname { get => cityname; set => cityname = value; }
        public string Adcode { get => adcode; set => adcode = value; }
        public string Adname { get => adname; set => adname = value; }
        public string Location { get => location; set => location = value; }
        public object Tel { get => tel; set => tel = value; }
        public object Address { get => address; set => address = value; }
    }
}
