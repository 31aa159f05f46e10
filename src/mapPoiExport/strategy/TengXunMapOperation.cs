/*
 * Runs a paged Tencent place search. search fills a URL template with the region, a page size of
 * 20 and the escaped keyword, then searchHandle fetches pages. Each page gets a fresh key, is
 * checked, is turned into POIResult objects and is handed to the callback. The callback's answer
 * decides whether the next page follows after a 1.5 s pause. When a reply blames the key, the key
 * is reported through PutInvalidKey and the search starts again. No key left, network failures and
 * service errors end the collection with BreakCollectException.
 */
using mapPoiExport.common;
using mapPoiExport.map;
using mapPoiExport.map.bean;
using mapPoiExport.map.search.bean;
using mapPoiExport.map.search.bean.tengxun;
using mapPoiExport.util;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Web.Script.Serialization;

namespace mapPoiExport.strategy
{
    /// <summary>
    /// Searches the Tencent place API by city or district, 20 per page, moving to another key when
    /// one is rejected.
    /// </summary>
    public class TengXunMapOperation : MapOperation
    {
        private static string SEARCH_API = "https://apis.map.qq.com/ws/place/v1/search?keyword=${keyword}&boundary=region(${region},0)&page_size=${page_size}&page_index=${page_index}&key=${key}";

        public override Location GetLocation()
        {
            throw new NotImplementedException();
        }

        public override void search(SearchParam param, SearchCallBack callBack)
        {
            string api = searchByCityPath(param);
            // Fixed at 20, so page N covers results 20(N-1)+1 to 20N. Page 3, for example, is
            // results 41 to 60.
            api = api.Replace("${page_size}", "20");
            // Escaping keeps spaces, '&' or Chinese text from breaking the query string. A null
            // keyword throws here.
            api = api.Replace("${keyword}", Uri.EscapeDataString(param.Keyword));
            searchHandle(api, param.Page, callBack);
        }

        private void searchHandle(string url, int page, SearchCallBack callBack)
        {
            try
            {
                search(url, page, callBack);
            }
            catch (InvalidKeyException e)
            {
                // The key is reported with the service's message before the retry. The retry's own
                // GetKey call chooses the next key, and an empty one ends the loop with
                // BreakCollectException.
                PutInvalidKey(e.Key, e.Msg);
                // The retry restarts at the page this handler was given, not the page that failed,
                // because later pages run inside the same call. Pages already passed to the
                // callback are requested again.
                searchHandle(url, page, callBack);//重试
            }
        }

        private string searchByCityPath(SearchParam param)
        {
            string api = SEARCH_API;
            // The same region rules as Baidu: counties of 省直辖县 by name, special administrative
            // regions by province, others as city plus district.
            if (param.District != null && !string.IsNullOrEmpty(param.District.Name))
            {
                // Requires District.Merger_name to be set whenever Name is, because IndexOf is
                // called on it without a check.
                if (param.District.Merger_name.IndexOf("直辖县") >= 0)
                {
                    api = api.Replace("${region}", param.District.Name);
                }
                else if (param.District.Merger_name.IndexOf("特别行政") >= 0)
                {
                    api = api.Replace("${region}", param.ProvinceName);
                }
                else
                {
                    api = api.Replace("${region}", (string.IsNullOrEmpty(param.City) ? "" : param.City) + param.District.Name);
                }
            }
            else
            {
                api = api.Replace("${region}", string.IsNullOrEmpty(param.City) ? "" : param.City);
            }
            return api;
        }

        private void search(string url, int page, SearchCallBack callBack)
        {
            string key = GetKey();
            if (string.IsNullOrEmpty(key))
            {
                throw new BreakCollectException("内置或自己的key当日额度已用完，请更换地图或切换至无Key模式");
            }
            string api = url.Replace("${page_index}", page + "");
            api = api.Replace("${key}", key);

            Result result = null;
            try
            {
                string resultStr = new HttpHelper().HTTPJsonGet(api);
                JavaScriptSerializer jsSerializer = new JavaScriptSerializer();
                result = jsSerializer.Deserialize<Result>(resultStr);
            }
            catch (Exception e)
            {
                // Message text is matched in Chinese and English. Timeouts and messages containing
                // 无法 or 未能 become a single network error, and anything else is rethrown.
                if (e.Message.Contains("超时") || e.Message.Contains("timed out"))
                {
                    throw new BreakCollectException("网络异常请检查网络");
                }
                if (e.Message.Contains("无法") || e.Message.Contains("未能"))
                {
                    throw new BreakCollectException("网络异常请检查网络");
                }
                throw e;
            }
            // Statuses from 300 up, but 311 (bad key format), are invalid parameters or a server
            // error, not the key's fault: they end the collection with the service's message.
            if (result.Status >= 300 && result.Status != 311)
            {
                throw new BreakCollectException(result.Message);
            }
            // Any non-zero status below 300, and 311 itself, is treated as a key problem. For
            // example, 311 raises InvalidKeyException and the handler swaps keys, while 310 ends
            // the collection.
            if (result.Status != 0)
            {
                throw new InvalidKeyException(result.Message, key);
            }
            List<POIResult> poiResults = new List<POIResult>();
            if (result.Data != null)
            {
                for (int i = 0; i < result.Data.Count; i++)
                {
                    ResultItem item = result.Data[i];
                    POIResult poiResult = new POIResult();
                    poiResult.Id = item.Id;
                    poiResult.MapType = "腾讯地图";
                    poiResult.Name = item.Title;
                    // The reply gives only names for province and city, so the names fill both the
                    // code and name fields. Only the district gets a real code, the adcode.
                    if (item.Ad_info != null)
                    {
                        poiResult.ProvinceCode = item.Ad_info.Province;
                        poiResult.ProvinceName = item.Ad_info.Province;
                        poiResult.CityCode = item.Ad_info.City;
                        poiResult.CityName = item.Ad_info.City;
                        poiResult.DistrictCode = item.Ad_info.Adcode;
                        poiResult.DistrictName = item.Ad_info.District;
                    }
                    poiResult.Address = item.Address;
                    if (item.Location != null)
                    {
                        // The doubles become text through the default conversion, which follows
                        // the current culture.
                        poiResult.Lat = item.Location.Lat + "";
                        poiResult.Lng = item.Location.Lng + "";
                    }
                    poiResult.Tel = new List<string>();
                    if (!string.IsNullOrEmpty(item.Tel))
                    {
                        foreach (var tel in item.Tel.Split(';'))
                        {
                            if (!string.IsNullOrEmpty(tel))
                            {
                                poiResult.Tel.Add(tel);
                            }
                        }
                    }
                    poiResults.Add(poiResult);
                }
            }

            // The callback decides the paging: true asks for the next page and false stops. Each
            // further page is a recursive call, so the stack grows by one level per page.
            bool next = callBack.Run(poiResults);
            if (next)
            {
                Thread.Sleep(1500);
                search(url, page + 1, callBack);
            }
        }
    }
}
