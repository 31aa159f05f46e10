/*
 * Holds application-wide settings that start from built-in defaults and are overwritten by a
 * one-time fetch from a remote dictionary service. Generate creates the single cached SysSet,
 * posts a dictionary query, copies recognised entries into the instance by name, and then, if the
 * "config" app setting is present, fetches ProxyInfo. DictResult, DictItem, ProxyResult and
 * ProxyInfo give the shapes that JavaScriptSerializer fills from the two JSON replies. Every
 * failure during loading is swallowed, so callers always receive an instance, possibly with only
 * some fields updated.
 */
using mapPoiExport.common;
using mapPoiExport.util;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Web.Script.Serialization;

namespace mapPoiExport.config
{
    /// <summary>
    /// 系统设置
    /// </summary>
    public class SysSet
    {
        /// <summary>
        /// Base address for both requests in Generate; a change made before the first Generate call
        /// redirects them, while later changes do not affect the cached instance.
        /// </summary>
        public static string API_BASE_URL = "https://api.example/job";

        /// <summary>
        /// Cached singleton; it is assigned before the remote fetch starts, so it is non-null even
        /// if the fetch fails, and it is never fetched again afterwards.
        /// </summary>
        private static SysSet instance;
        /// <summary>
        /// These defaults stay in effect for any entry the dictionary reply omits, or when loading
        /// fails before reaching it.
        /// </summary>
        private string tel = "13800000000";
        private string website = "http://map.example";
        private string officeDownLoad = "https://download.example/office";



        private string tengxunAccessKey = "YOUR_TENCENT_MAP_KEY";
        private string gaodeAccessKey = "YOUR_GAODE_MAP_KEY";
        private string baiduAccessKey = "YOUR_BAIDU_MAP_KEY";
        private string newVersion = "";
        private string newVersionDesc = "";
        /// <summary>
        /// Replaced only by a DEFAULT_MAP entry, which is parsed with Convert.ToInt32.
        /// </summary>
        private int defaultMap = 1;
        private string blackList = "";
        private string keyApplyDoc = "";
        private string serverUrl = "";

        /// <summary>
        /// The three page-type fields default to "1" and the URL fields default to empty.
        /// </summary>
        private string preciseCollectBaiDuPageType = "1";
        private string preciseCollectBaiDuPageUrl = "";
        private string preciseCollectGaoDePageType = "1";
        private string preciseCollectGaoDePageUrl = "";
        private string preciseCollectTengxunPageType = "1";
        private string preciseCollectTengxunPageUrl = "";

        /// <summary>
        /// Stays null unless the "config" app setting is non-empty and the proxy lookup answers
        /// with code "200".
        /// </summary>
        private ProxyInfo proxyInfo;
        





        /// <summary>
        /// Later calls return the cached instance. The first call fills it from the network in
        /// order: dictionary query first, then proxy lookup.
        /// </summary>
        public static SysSet Generate()
        {
            if (instance != null)
            {
                return instance;
            }
            // Assigned before loading so that a failed load still leaves an instance holding the
            // default values.
            instance = new SysSet();

            try
            {
                // Request body serializes to {"dictCode":"MAP_COLLECT_EXPORT_V2","state":"0"}.
                var data = new Dictionary<string, string>();
                data.Add("dictCode", "MAP_COLLECT_EXPORT_V2");
                data.Add("state", "0");

                JsonSerializer json = new JsonSerializer();
                StringWriter sw = new StringWriter();
                json.Serialize(new JsonTextWriter(sw), data);
                // An empty or null reply aborts the whole load, including the proxy lookup,
                // through the exception caught below.
                var resultStr = new HttpHelper().HTTPJsonPost(API_BASE_URL + "/public/dict/list/", sw.GetStringBuilder().ToString());
                if (string.IsNullOrEmpty(resultStr))
                {
                    throw new BusException("网络异常请检查是否有网!");
                }

                var ser = new JavaScriptSerializer();
                // A null result, or a null Code on the next line, throws; the outer catch swallows
                // it and the defaults stay.
                var result = ser.Deserialize<DictResult>(resultStr);
                // Any code other than "200" skips the dictionary entries but still goes on to the
                // proxy lookup.
                if (result.Code.Equals("200"))
                {
                    // Names are matched exactly and case-sensitively, and unknown names are
                    // ignored; if a name repeats, the later item wins because each match
                    // overwrites the field.
                    for (var i = 0; i < result.Data.Count; i++)
                    {
                        if (result.Data[i].Name.Equals("OFFICE_DOWNLOAD_PATH"))
                        {
                            instance.OfficeDownLoad = result.Data[i].Value;
                        }
                        else if (result.Data[i].Name.Equals("WEB_SITE"))
                        {
                            instance.Website = result.Data[i].Value;
                        }
                        else if (result.Data[i].Name.Equals("TEL"))
                        {
                            instance.Tel = result.Data[i].Value;
                        }
                        else if (result.Data[i].Name.Equals("GAODE_MAP_KEY_V2"))
                        {
                            instance.GaodeAccessKey = result.Data[i].Value;
                        }
                        else if (result.Data[i].Name.Equals("TENGXUN_MAP_KEY_V2"))
                        {
                            instance.TengxunAccessKey = result.Data[i].Value;
                        }
                        else if (result.Data[i].Name.Equals("BAIDU_MAP_KEY_V2"))
                        {
                            instance.BaiduAccessKey = result.Data[i].Value;
                        }
                        else if (result.Data[i].Name.Equals("VERSION_NEW"))
                        {
                            // This entry fills two fields: the version from Value and its
                            // description from Remark.
                            instance.NewVersion = result.Data[i].Value;
                            instance.newVersionDesc = result.Data[i].Remark;
                        }
                        else if (result.Data[i].Name.Equals("DEFAULT_MAP"))
                        {
                            // A non-numeric Value throws FormatException, which abandons the
                            // remaining items and the proxy lookup; a null Value gives 0.
                            instance.DefaultMap = Convert.ToInt32(result.Data[i].Value);
                        }
                        else if (result.Data[i].Name.Equals("BLACK_LIST"))
                        {
                            // Unlike the other entries, this one is read from Remark, not Value.
                            instance.BlackList = result.Data[i].Remark;
                        }
                        else if (result.Data[i].Name.Equals("KEY_APPLY_DOC"))
                        {
                            instance.KeyApplyDoc = result.Data[i].Value;
                        }
                        else if (result.Data[i].Name.Equals("SERVER_URL"))
                        {
                            instance.ServerUrl = result.Data[i].Value;
                        }
                        else if (result.Data[i].Name.Equals("PRECISE_COLLECT_BAIDU_PAGE_TYPE"))
                        {
                            instance.PreciseCollectBaiDuPageType = result.Data[i].Value;
                        }
                        else if (result.Data[i].Name.Equals("PRECISE_COLLECT_BAIDU_PAGE_URL"))
                        {
                            instance.PreciseCollectBaiDuPageUrl = result.Data[i].Value;
                        }
                        else if (result.Data[i].Name.Equals("PRECISE_COLLECT_GAODE_PAGE_TYPE"))
                        {
                            // Writes the backing field directly, which has the same effect as the
                            // property setter used for the neighbouring entries.
                            instance.preciseCollectGaoDePageType = result.Data[i].Value;
                        }
                        else if (result.Data[i].Name.Equals("PRECISE_COLLECT_GAODE_PAGE_URL"))
                        {
                            instance.PreciseCollectGaoDePageUrl = result.Data[i].Value;
                        }
                        else if (result.Data[i].Name.Equals("PRECISE_COLLECT_TENGXUN_PAGE_TYPE"))
                        {
                            instance.PreciseCollectTengxunPageType = result.Data[i].Value;
                        }
                        else if (result.Data[i].Name.Equals("PRECISE_COLLECT_TENGXUN_PAGE_URL"))
                        {
                            instance.PreciseCollectTengxunPageUrl = result.Data[i].Value;
                        }
                    }
                }

                //代理商设置
                var config = ConfigurationManager.AppSettings["config"];
                // The proxy lookup runs only when the app setting named "config" is non-empty, and
                // its value is appended to the URL path as given.
                if (!string.IsNullOrEmpty(config))
                {
                    var proxyResultStr = new HttpHelper().HTTPJsonGet(API_BASE_URL + "/public/proxyer/" + config);
                    if (string.IsNullOrEmpty(proxyResultStr))
                    {
                        throw new BusException("网络异常请检查是否有网!");
                    }

                    // Reuses the same serializer; on any code other than "200", proxyInfo keeps
                    // its previous value, which is null on first load.
                    var proxyResult = ser.Deserialize<ProxyResult>(proxyResultStr);
                    if (proxyResult.Code.Equals("200"))
                    {
                        instance.proxyInfo = proxyResult.Data;
                    }
                }
            }
            catch (Exception e)
            {
                //不算错误
            }
            // Reached on success and after any exception alike, so a partly filled instance is
            // possible: for example, a FormatException at DEFAULT_MAP keeps every entry copied
            // before it.
            return instance;
        }





        public string Tel
        {
            get
            {
                return tel;
            }

            set
            {
                tel = value;
            }
        }

        public string Website
        {
            get
            {
                return website;
            }

            set
            {
                website = value;
            }
        }

        public string OfficeDownLoad
        {
            get
            {
                return officeDownLoad;
            }

            set
            {
                officeDownLoad = value;
            }
        }

        /// <summary>
        /// The three access keys are the fallbacks that UserSet.getDefaultMapKey returns when the
        /// user has no custom key.
        /// </summary>
        public string TengxunAccessKey
        {
            get
            {
                return tengxunAccessKey;
            }

            set
            {
                tengxunAccessKey = value;
            }
        }

        public string GaodeAccessKey
        {
            get
            {
                return gaodeAccessKey;
            }

            set
            {
                gaodeAccessKey = value;
            }
        }

        public string BaiduAccessKey
        {
            get
            {
                return baiduAccessKey;
            }

            set
            {
                baiduAccessKey = value;
            }
        }

        /// <summary>
        /// Empty unless a VERSION_NEW entry arrives; that entry also sets NewVersionDesc.
        /// </summary>
        public string NewVersion
        {
            get
            {
                return newVersion;
            }

            set
            {
                newVersion = value;
            }
        }

        public string NewVersionDesc
        {
            get
            {
                return newVersionDesc;
            }

            set
            {
                newVersionDesc = value;
            }
        }

        /// <summary>
        /// Numeric map selector; it stays 1 unless the service sends DEFAULT_MAP.
        /// </summary>
        public int DefaultMap
        {
            get
            {
                return defaultMap;
            }

            set
            {
                defaultMap = value;
            }
        }

        public string BlackList
        {
            get
            {
                return blackList;
            }

            set
            {
                blackList = value;
            }
        }

        public string KeyApplyDoc
        {
            get
            {
                return keyApplyDoc;
            }

            set
            {
                keyApplyDoc = value;
            }
        }

        public string ServerUrl
        {
            get
            {
                return serverUrl;
            }

            set
            {
                serverUrl = value;
            }
        }

        public string PreciseCollectBaiDuPageType
        {
            get
            {
                return preciseCollectBaiDuPageType;
            }

            set
            {
                preciseCollectBaiDuPageType = value;
            }
        }

        public string PreciseCollectBaiDuPageUrl
        {
            get
            {
                return preciseCollectBaiDuPageUrl;
            }

            set
            {
                preciseCollectBaiDuPageUrl = value;
            }
        }

        public string PreciseCollectGaoDePageType
        {
            get
            {
                return preciseCollectGaoDePageType;
            }

            set
            {
                preciseCollectGaoDePageType = value;
            }
        }

        public string PreciseCollectGaoDePageUrl
        {
            get
            {
                return preciseCollectGaoDePageUrl;
            }

            set
            {
                preciseCollectGaoDePageUrl = value;
            }
        }

        public string PreciseCollectTengxunPageType
        {
            get
            {
                return preciseCollectTengxunPageType;
            }

            set
            {
                preciseCollectTengxunPageType = value;
            }
        }

        public string PreciseCollectTengxunPageUrl
        {
            get
            {
                return preciseCollectTengxunPageUrl;
            }

            set
            {
                preciseCollectTengxunPageUrl = value;
            }
        }

        /// <summary>
        /// Null when no proxy details were loaded.
        /// </summary>
        public ProxyInfo ProxyInfo
        {
            get
            {
                return proxyInfo;
            }

            set
            {
                proxyInfo = value;
            }
        }
    }

    /// <summary>
    /// Shape of the dictionary reply: Code is compared with "200", and Data holds the name, value
    /// and remark entries that Generate scans.
    /// </summary>
    public class DictResult
    {
        private string code;
        private string msg;
        private List<DictItem> data;

        public string Code
        {
            get
            {
                return code;
            }

            set
            {
                code = value;
            }
        }

        public string Msg
        {
            get
            {
                return msg;
            }

            set
            {
                msg = value;
            }
        }

        public List<DictItem> Data
        {
            get
            {
                return data;
            }

            set
            {
                data = value;
            }
        }
    }

    /// <summary>
    /// One dictionary entry; Generate keys on Name and reads Value, except that VERSION_NEW also
    /// uses Remark and BLACK_LIST uses only Remark.
    /// </summary>
    public class DictItem
    {
        private string name;
        private string value;
        private string remark;

        public string Name
        {
            get
            {
                return name;
            }

            set
            {
                name = value;
            }
        }

        public string Value
        {
            get
            {
                return value;
            }

            set
            {
                // The this. prefix is needed because the setter's implicit parameter named value
                // hides the field of the same name.
                this.value = value;
            }
        }

        public string Remark
        {
            get
            {
                return remark;
            }

            set
            {
                remark = value;
            }
        }
    }

    /// <summary>
    /// Shape of the proxy reply; Data is copied into SysSet only when Code is "200".
    /// </summary>
    public class ProxyResult
    {
        private string code;
        private string msg;
        private ProxyInfo data;

        public string Code
        {
            get
            {
                return code;
            }

            set
            {
                code = value;
            }
        }

        public string Msg
        {
            get
            {
                return msg;
            }

            set
            {
                msg = value;
            }
        }

        public ProxyInfo Data
        {
            get
            {
                return data;
            }

            set
            {
                data = value;
            }
        }
    }

    /// <summary>
    /// Proxy details that JavaScriptSerializer fills from the reply's data object through these
    /// settable properties.
    /// </summary>
    public class ProxyInfo
    {
        private string name;
        private string tel;
        private string custonerServerHref;
        private string appName;
        private string website;

        public string Name
        {
            get
            {
                return name;
            }

            set
            {
                name = value;
            }
        }

        public string Tel
        {
            get
            {
                return tel;
            }

            set
            {
                tel = value;
            }
        }

        public string CustonerServerHref
        {
            get
            {
                return custonerServerHref;
            }

            set
            {
                custonerServerHref = value;
            }
        }

        public string AppName
        {
            get
            {
                return appName;
            }

            set
            {
                appName = value;
            }
        }

        public string Website
        {
            get
            {
                return website;
            }

            set
            {
                website = value;
            }
        }
    }
}
