/*
 * Runs keyword place searches against the Gaode REST place API and delivers each page of results
 * to a callback. The public search chooses a text, around or polygon URL template from the request
 * and fills the keyword and the fixed options. It passes the page number unchanged to
 * searchHandle, which calls the private search and retries on key-related failures, pausing on
 * throttling codes. The private search fills in the page and key and reads the status and count
 * through a small result type first. It then maps the full result to POIResult objects and, while
 * the callback returns true, recurses to the next page after 1.5 s.
 */
using mapPoiExport.common;
using mapPoiExport.config;
using mapPoiExport.map;
using mapPoiExport.map.bean;
using mapPoiExport.map.search.bean;
using mapPoiExport.map.search.bean.gaode;
using mapPoiExport.util;
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.Web.Script.Serialization;

namespace mapPoiExport.strategy
{
    public class GaoDeMapOperation : MapOperation
    {
        /// <summary>
        /// The templates differ only in the area part: city, location plus radius, or polygon. page
        /// and key are left open for the per-page request, so the filled URL is reused for every
        /// page.
        /// </summary>
        private static string TEXT_SEARCH_API = "https://restapi.amap.com/v3/place/text?keywords=${keywords}&types=${types}&city=${city}&output=json&offset=${offset}&page=${page}&extensions=${extensions}&key=${key}";
        private static string SEARCH_URL_CIRCLE = "https://restapi.amap.com/v3/place/around?keywords=${keywords}&types=${types}&location=${lng},${lat}&radius=${radius}&output=json&offset=${offset}&page=${page}&extensions=${extensions}&key=${key}";
        private static string SEARCH_URL_POLYGON = "https://restapi.amap.com/v3/place/polygon?keywords=${keywords}&types=${types}&polygon=${polygon}&output=json&offset=${offset}&page=${page}&extensions=${extensions}&key=${key}";

        public override Location GetLocation()
        {
            throw new NotImplementedException();
        }

        public override void search(SearchParam param, SearchCallBack callBack)
        {
            string api = generateAPIPath(param);
            // types is filled empty so only the keyword filters, while extensions=all and
            // offset=20 (results per page) are fixed for every request. param.Page is sent as it
            // is, so Page 1 requests page=1.
            api = api.Replace("${keywords}", Uri.EscapeDataString(param.Keyword));
            api = api.Replace("${types}", "");

            api = api.Replace("${extensions}", "all");
            api = api.Replace("${offset}", "20");


            searchHandle(api, param.Page, callBack);
        }
        /// <summary>
        /// An exception from any recursively fetched page unwinds to here. The retry restarts from
        /// the page this method received, with the same URL.
        /// </summary>
        private void searchHandle(string url, int page, SearchCallBack callBack)
        {
            try
            {
                search(url, page, callBack);
            }
            catch (InvalidKeyException e)
            {
                // These codes mean throttling or a gateway timeout, not a bad key. The search
                // waits 2 s and retries without marking the key. Any other failure, a daily quota
                // used up among them, marks the key before retrying. Throttled retries have no
                // upper limit.
                if ("GATEWAY_TIMEOUT".Equals(e.Msg)
                    || "CQPS_HAS_EXCEEDED_THE_LIMIT".Equals(e.Msg)
                    || "CKQPS_HAS_EXCEEDED_THE_LIMIT".Equals(e.Msg)
                    || "CUQPS_HAS_EXCEEDED_THE_LIMIT".Equals(e.Msg))
                {
                    Thread.Sleep(2000);
                }
                else
                {
                    PutInvalidKey(e.Key, e.Msg);
                }
                searchHandle(url, page, callBack);//重试
            }
        }

        /// <summary>
        /// Circle, polygon and rectangle regions each get their own template. No region means a
        /// city search, and a region of any other type yields null.
        /// </summary>
        private string generateAPIPath(SearchParam param)
        {
            if (param.DrawingRegion != null)
            {
                if (param.DrawingRegion.Type.Equals("circle"))
                {
                    return searchByCirclePath(param);
                }
                if (param.DrawingRegion.Type.Equals("polygon"))
                {
                    return searchByPolygon(param);
                }
                if (param.DrawingRegion.Type.Equals("rectangle"))
                {
                    return searchByRectangle(param);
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
            // The around template writes location as lng,lat, the reverse of the order these lines
            // fill it. For example, Lat 30.2 and Lng 120.1 give location=120.1,30.2.
            api = api.Replace("${lat}", param.DrawingRegion.Region.Location.Lat.ToString());
            api = api.Replace("${lng}", param.DrawingRegion.Region.Location.Lng.ToString());
            api = api.Replace("${radius}", param.DrawingRegion.Region.Radius.ToString());
            return api;
        }

        private string searchByPolygon(SearchParam param)
        {
            string api = SEARCH_URL_POLYGON;
            StringBuilder strBld = new StringBuilder();
            // Appending the first vertex changes the caller's Paths list, so the closing point
            // remains in it after this call. With corners A, B and C the string becomes A|B|C|A.
            param.DrawingRegion.Region.Paths.Add(param.DrawingRegion.Region.Paths[0]);//高德需要头尾一致的坐标才能进行查询
            for (int i = 0; i < param.DrawingRegion.Region.Paths.Count; i++)
            {
                // Each vertex is written as lng,lat, and vertices are joined by '|' with no
                // separator after the last one.
                strBld.Append(param.DrawingRegion.Region.Paths[i].Lng);
                strBld.Append(",");
                strBld.Append(param.DrawingRegion.Region.Paths[i].Lat);
                if (i < param.DrawingRegion.Region.Paths.Count - 1)
                {
                    strBld.Append("|");
                }
            }
            api = api.Replace("${polygon}", strBld.ToString());
            return api;
        }
        /// <summary>
        /// A rectangle goes to the polygon endpoint as just two corners, south-west then
        /// north-east, e.g. 120.0,30.0|120.5,30.5. Unlike the polygon it is not closed.
        /// </summary>
        private string searchByRectangle(SearchParam param)
        {
            string api = SEARCH_URL_POLYGON;
            StringBuilder strBld = new StringBuilder();
            strBld.Append(param.DrawingRegion.Region.SouthWest.Lng);
            strBld.Append(",");
            strBld.Append(param.DrawingRegion.Region.SouthWest.Lat);
            strBld.Append("|");
            strBld.Append(param.DrawingRegion.Region.NorthEast.Lng);
            strBld.Append(",");
            strBld.Append(param.DrawingRegion.Region.NorthEast.Lat);

            api = api.Replace("${polygon}", strBld.ToString());
            return api;
        }

        private string searchByCityPath(SearchParam param)
        {
            string api = TEXT_SEARCH_API;
            if (param.District != null && !string.IsNullOrEmpty(param.District.Name))
            {
                // A district flagged "直辖县" is searched by its name, and one flagged "特别行政" by the
                // province name. Any other district is searched by its Geocode rather than a name.
                // With no district the city name is used, or empty.
                if (param.District.Merger_name.IndexOf("直辖县") >= 0)
                {
                    api = api.Replace("${city}", param.District.Name);
                }
                else if (param.District.Merger_name.IndexOf("特别行政") >= 0)
                {
                    api = api.Replace("${city}", param.ProvinceName);
                }
                else
                {
                    api = api.Replace("${city}", param.District.Geocode);
                }
            }
            else
            {
                api = api.Replace("${city}", string.IsNullOrEmpty(param.City) ? "" : param.City);
            }
            return api;
        }

        private void search(string url, int page, SearchCallBack callBack)
        {
            // An empty key ends the collection with BreakCollectException, which searchHandle does
            // not catch.
            string key = GetKey();
            if (string.IsNullOrEmpty(key))
            {
                throw new BreakCollectException("内置或自己的key当日额度已用完，请更换地图或切换至无Key模式");
            }
            string api = url.Replace("${page}", page + "");
            api = api.Replace("${key}", key);

            string resultStr = null;
            try
            {
                resultStr = new HttpHelper().HTTPJsonGet(api);
            }
            catch (Exception e)
            {
                // Timeout wording, "无法" or "未能" in the exception message turns a request failure
                // into a BreakCollectException. Anything else is rethrown unchanged.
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


            // The body is deserialized twice: first into SimpleResult for status, info and count,
            // then into the full Result only when there are places to map. A status other than 1
            // raises InvalidKeyException carrying the info text, and searchHandle then sorts it
            // into a throttling wait or a rejected key.
            JavaScriptSerializer jsSerializer = new JavaScriptSerializer();
            SimpleResult simpleResult = jsSerializer.Deserialize<SimpleResult>(resultStr);
            if (simpleResult.Status != 1)
            {
                throw new InvalidKeyException(simpleResult.Info, key);
            }
            List<POIResult> poiResults = new List<POIResult>();
            // With a count of 0 the callback receives an empty list, and its answer still decides
            // whether another page is requested.
            if (simpleResult.Count > 0)
            {
                Result result = jsSerializer.Deserialize<Result>(resultStr);

                for (int i = 0; i < result.Pois.Count; i++)
                {
                    POIResult poiResult = new POIResult();
                    poiResult.Id = result.Pois[i].Id;
                    poiResult.MapType = "高德地图";
                    poiResult.Name = result.Pois[i].Name;
                    poiResult.ProvinceCode = result.Pois[i].Pcode;
                    poiResult.ProvinceName = result.Pois[i].Pname;
                    poiResult.CityCode = result.Pois[i].Citycode;
                    poiResult.CityName = result.Pois[i].Cityname;
                    poiResult.DistrictCode = result.Pois[i].Adcode;
                    poiResult.DistrictName = result.Pois[i].Adname;
                    if (result.Pois[i].Location != null)
                    {
                        // Location is a "lng,lat" string, so index 1 is the latitude and index 0
                        // the longitude. A null location leaves both fields unset.
                        poiResult.Lat = result.Pois[i].Location.Split(',')[1];
                        poiResult.Lng = result.Pois[i].Location.Split(',')[0];
                    }
                    poiResult.Tel = new List<string>();
                    if (result.Pois[i].Tel != null)
                    {

                        // Tel and Address are untyped because the JSON may hold either a string or
                        // an array. The array branches cast to object[].
                        if (result.Pois[i].Tel is string)
                        {
                            string tel = (string)result.Pois[i].Tel;
                            // A tel string is split on ';' only when the separator follows the
                            // first character, and empty pieces are dropped: "111;222" gives two
                            // entries. Otherwise the string is kept whole.
                            if (tel.IndexOf(";") > 0)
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
                        }
                        else if (result.Pois[i].Tel != null && result.Pois[i].Tel is Array)
                        {
                            object[] arr = (object[])result.Pois[i].Tel;
                            for (int j = 0; j < arr.Length; j++)
                            {
                                // Each array element is cast to string. An empty array adds no
                                // numbers, which leaves Tel as an empty list.
                                poiResult.Tel.Add((string)arr[j]);
                            }

                        }
                    }
                    // A string address is used directly and an array contributes its first
                    // element; an empty array leaves Address unset. Any other type gives "", and a
                    // null address leaves the field unset.
                    if (result.Pois[i].Address != null)
                    {
                        if (result.Pois[i].Address is string)
                        {
                            poiResult.Address = (string)result.Pois[i].Address;
                        }
                        else if (result.Pois[i].Address != null && result.Pois[i].Address is Array)
                        {
                            object[] arr = (object[])result.Pois[i].Address;
                            if (arr.Length > 0)
                            {
                                poiResult.Address = (string)arr[0];
                            }
                        }
                        else
                        {
                            poiResult.Address = "";
                        }
                    }

                    poiResults.Add(poiResult);
                }
            }

            // Paging recurses with page+1 after a 1.5 s pause, and stops when the callback returns
            // false.
            bool next = callBack.Run(poiResults);
            if (next)
            {
                Thread.Sleep(1500);
                search(url, page + 1, callBack);
            }
        }


    }
}
