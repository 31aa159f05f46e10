using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;

namespace mapPoiExport.bean
{
    public partial class Region
    {
        /// <summary>
        /// Provinces, cities and districts from region.json beside the program, read once.
        /// </summary>
        public static List<Region> ProvinceAndCity()
        {
            if (list == null)
            {
                string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "region.json");
                list = JsonConvert.DeserializeObject<List<Region>>(File.ReadAllText(path));
            }
            return list;
        }
    }
}
