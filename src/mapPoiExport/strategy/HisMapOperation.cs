/*
 * Fetches place records page by page from the list endpoint under SysSet.API_BASE_URL and passes
 * them to a callback. The public search builds a request dictionary with the city and keyword. The
 * private search adds paging, signs the request and posts it as JSON. Every page call reuses that
 * same dictionary, so the signing fields left by the previous page are removed before a new
 * signature is computed. Records are mapped to POIResult and, while the callback returns true, the
 * next page follows after 1.5 s.
 */
using mapPoiExport.common;
using mapPoiExport.config;
using mapPoiExport.map;
using mapPoiExport.map.bean;
using mapPoiExport.map.search.bean;
using mapPoiExport.map.search.bean.his;
using mapPoiExport.util;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Web.Script.Serialization;
using Updater.util;

namespace mapPoiExport.strategy
{
    public class HisMapOperation : MapOperation
    {
        private string API_PATH = SysSet.API_BASE_URL+ "/public/mapdata/list";
        /// <summary>
        /// search uses machineCode as the token when UserSet supplies an empty one, and keeps using
        /// it for later pages.
        /// </summary>
        private string machineCode = CoreLib.getMachineCode();

        private string token = UserSet.Generate().Token;

        public override Location GetLocation()
        {
            throw new NotImplementedException();
        }

        public override void search(SearchParam param, SearchCallBack callBack)
        {
            Dictionary<string,object> reqParam = new Dictionary<string, object>();
            reqParam.Add("cityName",param.City);
            reqParam.Add("keyword",param.Keyword);
            search(reqParam,param.Page, callBack);
        }

        private void search(Dictionary<string, object> reqParam,int page, SearchCallBack callBack)
        {
            //page
            Dictionary<string, object> pageJson = new Dictionary<string, object>();
            // Each page holds 50 records. current is param.Page on the first call and grows by one
            // with each recursive call.
            pageJson.Add("size", 50);
            pageJson.Add("current", page);

            //page放入参数
            if (reqParam.ContainsKey("page"))
            {
                // reqParam is shared across the recursive page calls, so page, sign, token and
                // timestamp from the previous request are removed first. Without this,
                // Dictionary.Add would throw on a duplicate key.
                reqParam.Remove("page");
            }
            reqParam.Add("page", new SortedDictionary<string, object>(pageJson));

            if (reqParam.ContainsKey("sign"))
            {
                reqParam.Remove("sign");
            }
            if (reqParam.ContainsKey("token"))
            {
                reqParam.Remove("token");
            }
            if (reqParam.ContainsKey("timestamp"))
            {
                reqParam.Remove("timestamp");
            }

            if (string.IsNullOrEmpty(token))
            {
                token = machineCode;
            }

            // The signature covers the JSON of the key-sorted parameters cityName, keyword and
            // page, and page's own keys are sorted too. It is computed before sign, token and
            // timestamp are added, so those three are not part of the signed text. The timestamp
            // is Unix time in milliseconds.
            SortedDictionary<string, object> sortedDic = new SortedDictionary<string, object>(reqParam);
            string jsonStr = MELRAREN.util.Serialization.ObjectToJSON(sortedDic);
            string timestamp= DateTimeOffset.UtcNow.ToUnixTimeMilliseconds().ToString();
            reqParam.Add("sign", CoreLib.getApisigne(jsonStr,token,timestamp));
            reqParam.Add("token", token);
            reqParam.Add("timestamp", timestamp);
            JsonSerializer serializer = new JsonSerializer();
            System.IO.StringWriter sw = new System.IO.StringWriter();
            // The posted body is reqParam serialized by Newtonsoft in its own key order, now
            // including sign, token and timestamp.
            serializer.Serialize(new JsonTextWriter(sw), reqParam);
            string json = sw.GetStringBuilder().ToString();

            Result result = null;
            try
            {
                string resultStr = new HttpHelper().HTTPJsonPost(API_PATH,json);

                JavaScriptSerializer jsSerializer = new JavaScriptSerializer();
                result = jsSerializer.Deserialize<Result>(resultStr);
            }
            catch (Exception e)
            {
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

            // A null deserialized result ends the search silently, without calling the callback. A
            // Code other than "200" raises BusException carrying the server message.
            if (result == null)
            {
                return;
            }
            if (!result.Code.Equals("200"))
            {
                throw new BusException(result.Msg);
            }
            List<ResultDataRow> resultDataRows = result.Data.Records;

            List<POIResult> poiResults = new List<POIResult>();
            for (int i = 0; i < resultDataRows.Count; i++)
            {
                POIResult poiResult = new POIResult();

                // A new GUID is appended after '#', so every mapped row gets a distinct Id even
                // when the server repeats one, e.g. "123#<guid>".
                poiResult.Id = resultDataRows[i].Id+"#"+ Guid.NewGuid().ToString();
                poiResult.Name = resultDataRows[i].Name;

                poiResult.ProvinceCode = resultDataRows[i].ProvinceCode;
                poiResult.ProvinceName = resultDataRows[i].ProvinceName;

                poiResult.CityCode = resultDataRows[i].CityCode;
                poiResult.CityName = resultDataRows[i].CityName;

                poiResult.DistrictCode = resultDataRows[i].DistrictCode;
                poiResult.DistrictName = resultDataRows[i].DistrictName;

                poiResult.Address = resultDataRows[i].Address;

                poiResult.MapType = resultDataRows[i].MapType;
                poiResult.Lat = resultDataRows[i].Lat;
                poiResult.Lng = resultDataRows[i].Lng;

                poiResult.Tel = new List<string>();
                // Tel is split on ',' only when a comma comes after the first character, and empty
                // pieces are dropped. Any other value, null included, is added as a single entry.
                if (resultDataRows[i].Tel is string && resultDataRows[i].Tel.IndexOf(",")>0)
                {
                    string[] arr = resultDataRows[i].Tel.Split(',');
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
                    poiResult.Tel.Add(resultDataRows[i].Tel);
                }
                poiResults.Add(poiResult);
            }
            bool next = callBack.Run(poiResults);
            if (next)
            {
                Thread.Sleep(1500);
                search(reqParam,page + 1, callBack);
            }

        }


        
    }
}
