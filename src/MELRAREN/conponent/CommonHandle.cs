/*
 * Turns point-of-interest results, given as JSON or objects, into plain dictionaries, posts them
 * as a JSON array to the API and returns the key from the reply. Because the control is
 * COM-visible with a dual interface, COM callers can reach these public methods. The other methods
 * show a warning and then may open the configured website or end the process, open a URL, list the
 * files in the working folder, and report the version.
 */
using mapPoiExport.config;
using mapPoiExport.util;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Newtonsoft.Json;
using mapPoiExport.map.search.bean;
using System.Diagnostics;
using MELRAREN.util;
using System.Linq;
using System.IO;

namespace MELRAREN.conponent
{
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [System.Runtime.InteropServices.ComVisible(true)]
    public class CommonHandle : UserControl
    {
        public string GetAppQRCodePath(string batchNo, string type)
        {
            // The type argument is ignored, and the batch number comes back unchanged.
            return batchNo;
        }

        public string SaveAppDataByStr(string param)
        {
            // If the text is the JSON literal null, this yields null, which SaveAppData rejects
            // with a warning. Malformed JSON throws here.
            List<POIResult> list = JsonConvert.DeserializeObject<List<POIResult>>(param);
            return SaveAppData(list);
        }

        public string SaveAppData(List<POIResult> list)
        {
            // Empty or oversized input shows a warning and returns null without contacting the
            // server.
            if (list == null || list.Count <= 0)
            {
                MessageBox.Show("生成小程序的数据不能为空!", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return null;
            }
            if (list.Count > 2000)
            {
                MessageBox.Show("小程序数据量不能大于2000条,可先导出数据根据业务拆分后,使用小程序模块导入生成!", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return null;
            }
            List<Dictionary<string, object>> listSource = new List<Dictionary<string, object>>();
            Dictionary<string, object> data = null;
            list.ForEach(t => {
                // Each item gets a new dictionary, so the shared variable never carries fields
                // over from one item to the next.
                data = new Dictionary<string, object>();
                data.Add("provinceName", t.ProvinceName);
                data.Add("cityName", t.CityName);
                data.Add("districtName", t.DistrictName);
                data.Add("name", t.Name);
                data.Add("address", t.Address);
                if (t.Tel != null)
                {
                    // Phone numbers are joined with commas, for example ["1","2"] becomes "1,2".
                    data.Add("tel", string.Join(",", t.Tel));
                }
                if ("百度地图".Equals(t.MapType) || "百度".Equals(t.MapType))
                {
                    if (!string.IsNullOrEmpty(t.Lat) && !string.IsNullOrEmpty(t.Lng)) {
                        try
                        {
                            double mapY = Convert.ToDouble(t.Lat);
                            double mapX = Convert.ToDouble(t.Lng);
                            // Only latitudes under 1000 are converted. A failed parse is
                            // swallowed, so that item is sent without lat or lng.
                            if (mapY < 1000)
                            {
                                double[] location = LngLonUtil.map_bd2tx(mapX, mapY);
                                if (location != null && location.Length == 2)
                                {
                                    // Element 0 is stored as lat and element 1 as lng, so this
                                    // relies on the order map_bd2tx returns.
                                    data.Add("lat", location[0]);
                                    data.Add("lng", location[1]);
                                }
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
                else
                {
                    // Other map types pass the strings through as they are, even when they are
                    // null.
                    data.Add("lat", t.Lat);
                    data.Add("lng", t.Lng);
                }
                listSource.Add(data);
            });
            string requestData = JsonConvert.SerializeObject(listSource);

            string url = SysSet.API_BASE_URL + "/public/mapvisual/add/";

            HttpHelper httpHelper = new HttpHelper();
            string result = httpHelper.HTTPJsonPost(url,requestData);

            var json_serializer = new System.Web.Script.Serialization.JavaScriptSerializer();
            // The reply must be a flat object whose values are strings.
            Dictionary<string, string> resultMap = json_serializer.Deserialize<Dictionary<string, string>>(result);
            string code = "";
            string key = "";
            resultMap.TryGetValue("code", out code);
            if ("200".Equals(code))
            {
                // If the code is 200 but there is no data entry, key becomes null.
                resultMap.TryGetValue("data", out key);
            }
            else
            {
                MessageBox.Show("小程序初始化失败,请稍后重试或联系客服!", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            // After a failure this is still the empty string it started as.
            return key;
        }

        /// <summary>
        /// 使浏览器打开指定的URL
        /// </summary>
        public void OpenBrowser(string url)
        {
            BrowserHelper.OpenBrowserUrl(url);
        }

        public void ShowMsg(string msg,string openWebsite,string kill)
        {
            DialogResult result = MessageBox.Show(msg, "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            if (result == DialogResult.OK)
            {
                if ("true".Equals(openWebsite))
                {
                    SysSet sysSet = SysSet.Generate();
                    BrowserHelper.OpenBrowserUrl(sysSet.Website);
                }
            }
            // Kill is checked whatever the dialog returned, and it ends the process at once,
            // without normal shutdown.
            if ("true".Equals(kill))
            {
                Process.GetCurrentProcess().Kill();
            }
        }

        public string CurDirFileList()
        {
            string curDir = Directory.GetCurrentDirectory();
            // These are full paths. An empty folder gives null rather than an empty string.
            var files = Directory.GetFiles(curDir, "*", SearchOption.TopDirectoryOnly);
            if (files.Length == 0)
            {
                return null;
            }
            return String.Join(";", files);
        }

        public string Version()
        {
            return MainForm.version;
        }
    }
}
