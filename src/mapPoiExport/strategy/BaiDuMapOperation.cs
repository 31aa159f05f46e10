/*
 * Runs a keyword place search against the Baidu Place API v2 and hands the results to a callback
 * one page at a time. The public search picks a URL template, either a circle around a point or a
 * city or district region, and fills the fixed placeholders. It then passes control to
 * searchHandle, which calls the private search and retries when a key is rejected. The private
 * search fills in the page and key, fetches and deserializes the JSON, and maps each place to a
 * POIResult. While the callback returns true, it waits 1.5 s and recurses into the next page with
 * the same URL.
 */
using mapPoiExport.common;
using mapPoiExport.config;
using mapPoiExport.map;
using mapPoiExport.map.bean;
using mapPoiExport.map.search.bean;
using mapPoiExport.map.search.bean.baidu;
using mapPoiExport.util;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Web.Script.Serialization;

namespace mapPoiExport.strategy
{
    public class BaiDuMapOperation : MapOperation
    {

        /// <summary>
        /// Placeholders of the form ${...} are filled by plain string Replace. page_num and key are
        /// left open until each page request, so one partly filled URL serves every page.
        /// </summary>
        private static string SEARCH_API = "https://api.map.baidu.com/place/v2/search?query=${keyword}&region=${region}&page_num=${page_num}&page_size=${page_size}&output=json&ak=${key}";
        private static string SEARCH_URL_CIRCLE = "https://api.map.baidu.com/place/v2/search?query=${keyword}&location=${lat},${lng}&radius=${radius}&page_num=${page_num}&page_size=${page_size}&output=json&ak=${key}";

        public override Location GetLocation()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// page_size is fixed at 20 and the keyword is percent-encoded. The page passed on is one
        /// less than param.Page: Page 1 is sent as page_num=0 and Page 3 as page_num=2.
        /// </summary>
        public override void search(SearchParam param, SearchCallBack callBack)
        {
            string api = generateAPIPath(param);
            
            api = api.Replace("${page_size}", "20");
            api = api.Replace("${keyword}",Uri.EscapeDataString(param.Keyword));
            searchHandle(api, param.Page - 1, callBack);
        }
        /// <summary>
        /// Later pages are fetched by recursion inside search, so an InvalidKeyException from any
        /// page unwinds to here. The retry then starts again from the page this method was given,
        /// and search asks GetKey for a key again. Other exceptions propagate.
        /// </summary>
        private void searchHandle(string url, int page, SearchCallBack callBack)
        {
            try
            {
                search(url, page, callBack);
            }
            catch (InvalidKeyException e)
            {
                PutInvalidKey(e.Key,e.Msg);
                searchHandle(url, page, callBack);//重试
            }
        }

        /// <summary>
        /// With no drawn region the search is by city. A drawn region of type "circle" uses the
        /// radius template, and a region of any other type returns null.
        /// </summary>
        private string generateAPIPath(SearchParam param)
        {
            if (param.DrawingRegion!=null)
            {
                if (param.DrawingRegion.Type.Equals("circle"))
                {
                 return  searchByCirclePath(param);
                }
               
            }
            else
            {
                return searchByCityPath(param);
            }
            return null;
        }

        

        private string searchByCirclePath(SearchParam param)
        {
            string api = SEARCH_URL_CIRCLE;
            // The circle template writes location as lat,lng, for example location=39.9,116.4.
            api = api.Replace("${lat}",param.DrawingRegion.Region.Location.Lat.ToString());
            api = api.Replace("${lng}", param.DrawingRegion.Region.Location.Lng.ToString());
            api = api.Replace("${radius}", param.DrawingRegion.Region.Radius.ToString());
            return api;
        }

        private string searchByCityPath(SearchParam param)
        {
            string api = SEARCH_API;
            if (param.District!=null && !string.IsNullOrEmpty(param.District.Name))
            {
                // A district whose merged name contains "直辖县" is searched by its own name, and one
                // containing "特别行政" by the province name. Any other district is searched as city
                // name plus district name, e.g. "CityA" + "DistB" gives region=CityADistB. Without
                // a district the region is the city, or empty.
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

        private void search(string url, int page,SearchCallBack callBack)
        {
            // An empty key from GetKey ends the whole collection with BreakCollectException rather
            // than a retry.
            string key = GetKey();
            if (string.IsNullOrEmpty(key))
            {
                throw new BreakCollectException("内置或自己的key当日额度已用完，请更换地图或切换至无Key模式");
            }
            string api = url.Replace("${page_num}", page+"");
            api = api.Replace("${key}",key);


            Result result = null;
            try
            {
                string resultStr = new HttpHelper().HTTPJsonGet(api);
                Console.WriteLine( resultStr );
                JavaScriptSerializer jsSerializer = new JavaScriptSerializer();
                result = jsSerializer.Deserialize<Result>(resultStr);
            }
            catch (Exception e)
            {
                // A failure whose message mentions a timeout ("超时" or "timed out") or contains
                // "无法" or "未能" becomes a BreakCollectException, which searchHandle does not catch.
                // Any other exception is rethrown.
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
            // Status 1 (server error) and 2 (invalid parameters) are not the key's fault: they end
            // the collection with the service's message. Any other non-zero status is treated as a
            // rejected key.
            if (result.Status == 1 || result.Status == 2)
            {
                throw new BreakCollectException(result.Message);
            }
            if (result.Status != 0)
            {
                throw new InvalidKeyException(result.Message,key);
            }
            List<POIResult> poiResults = new List<POIResult>();

            // Places are converted only when result_type is "poi_type". Otherwise the callback
            // still receives an empty list, and its return value still decides whether the next
            // page is fetched.
            if (result.Result_type!=null && result.Result_type.Equals("poi_type"))
            {
                for (int i = 0; i < result.Results.Count; i++)
                {
                    POIResult poiResult = new POIResult();
                    poiResult.Id = result.Results[i].Uid;
                    poiResult.MapType = "百度地图";
                    poiResult.Name = result.Results[i].Name;
                    // Only names are mapped from this response, so the same province, city and
                    // area strings fill both the code and the name fields.
                    poiResult.ProvinceCode = result.Results[i].Province;
                    poiResult.ProvinceName = result.Results[i].Province;
                    poiResult.CityCode = result.Results[i].City;
                    poiResult.CityName = result.Results[i].City;
                    poiResult.DistrictCode = result.Results[i].Area;
                    poiResult.DistrictName = result.Results[i].Area;
                    poiResult.Address = result.Results[i].Address;
                    poiResult.Lat = result.Results[i].Location.Lat + "";
                    poiResult.Lng = result.Results[i].Location.Lng + "";

                    poiResult.Tel = new List<string>();
                    string tel = result.Results[i].Telephone;
                    // A phone string is split only when ';' appears after its first character:
                    // "111;222;" gives ["111","222"] and the empty tail is dropped. Otherwise the
                    // whole value is added as one entry, null included.
                    if (tel!=null && tel.IndexOf(";")>0)
                    {
                        string[] arr = tel.Split(';');
                        foreach (var item in arr)
                        {
                            if (!string.IsNullOrEmpty(item))
                            {
                                poiResult.Tel.Add(item);
                            }
                        }

                    }
                    else
                    {
                        poiResult.Tel.Add(tel);
                    }


                    poiResults.Add(poiResult);
                }
            }
         
            // Paging continues by recursion with the same URL and page+1, pausing 1.5 s between
            // requests. It stops when the callback returns false.
            bool next = callBack.Run(poiResults);
            if (next)
            {
                Thread.Sleep(1500);
                search(url, page + 1,callBack);
            }
        }

        
    }
}
