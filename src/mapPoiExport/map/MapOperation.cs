using mapPoiExport.map.bean;
using mapPoiExport.map.search.bean;
using mapPoiExport.strategy;
using mapPoiExport.util;
using System.Collections.Generic;

namespace mapPoiExport.map
{
    /// <summary>
    /// One map's place search. The keys are rotated: a rejected key is set aside for this
    /// instance and the next one is used.
    /// </summary>
    public abstract class MapOperation
    {
        private List<string> mapKeys = new List<string>();
        private Dictionary<string, string> invalidKeys = new Dictionary<string, string>();

        public abstract Location GetLocation();

        public abstract void search(SearchParam param, SearchCallBack callBack);

        /// <summary>
        /// 高德地图, 腾讯地图 and 百度地图 search with a key; any other name searches the shared
        /// store without one (无Key模式).
        /// </summary>
        public static MapOperation generate(string mapType)
        {
            if ("高德地图".Equals(mapType))
            {
                return new GaoDeMapOperation();
            }
            else if ("腾讯地图".Equals(mapType))
            {
                return new TengXunMapOperation();
            }
            else if ("百度地图".Equals(mapType))
            {
                return new BaiDuMapOperation();
            }
            return new HisMapOperation();
        }

        /// <summary>
        /// Several keys may be saved, separated by ASCII or full-width commas.
        /// </summary>
        public void SetMapKeys(string keys)
        {
            mapKeys = StringUtil.ReplaceIllegalSplitToList(keys);
        }

        protected string GetKey()
        {
            foreach (string key in mapKeys)
            {
                if (!invalidKeys.ContainsKey(key))
                {
                    return key;
                }
            }
            return null;
        }

        protected void PutInvalidKey(string key, string msg)
        {
            invalidKeys[key] = msg;
        }
    }
}
