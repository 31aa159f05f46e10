/*
 * A WinForms control that collects map points of interest for chosen cities and keywords, shows
 * them in a grid, and exports them. On load it fills the province list from the region table, and
 * picking a province fills the multi-select city box. The start button reads the chosen cities on
 * the UI thread, then runs the collection on a worker thread. The worker expands each city into
 * districts and runs one search per district and keyword through the selected map's operation
 * object, passing the results to the nested callback. The callback filters the results and appends
 * rows on the UI thread. The static isCollecting flag, cleared by the stop button, is checked
 * between searches and by the callback to end a run.
 */
using mapPoiExport;
using mapPoiExport.bean;
using mapPoiExport.common;
using mapPoiExport.component;
using mapPoiExport.config;
using mapPoiExport.map;
using mapPoiExport.map.search.bean;
using mapPoiExport.util;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Region = mapPoiExport.bean.Region;


namespace MELRAREN.conponent
{
    /// <summary>
    /// State that the collection run and the callback share is held in static fields, so every
    /// instance of this control uses the same de-dup map, export list and running flag.
    /// </summary>
    public class CityCollect : CommonHandle
    {
        /// <summary>
        /// Set true after a run passes validation and false by stop or by either finally block of
        /// CollectPOITask; the search loops and the callback's return value read it to end early.
        /// </summary>
        public static bool isCollecting = false;

        /// <summary>
        /// Each row added to the grid also appends its result here; generateAppBtn hands this list
        /// to SaveAppData, and clearBtn empties it together with the grid.
        /// </summary>
        public static List<POIResult> dataList = new List<POIResult>();//数据集合用于导出

        /// <summary>
        /// Maps result Id to name so that a point found again by another keyword or district is
        /// added once; the callback writes it from the worker thread.
        /// </summary>
        public static ConcurrentDictionary<String, string> dataGridNameMap = new ConcurrentDictionary<string, string>();

        /// <summary>
        /// Province name to region Id, filled in load from depth-1 regions and used to pick that
        /// province's cities.
        /// </summary>
        private Dictionary<String, String> provinceMap = new Dictionary<string, string>();
        /// <summary>
        /// Full region table loaded in load: depth 1 provinces, 2 cities, 3 districts, each linked
        /// to its parent by Parent_id.
        /// </summary>
        private List<Region> provinceAndCity;

        /// <summary>
        /// City names parsed from the city box on the UI thread at start, then read by the worker.
        /// </summary>
        private List<string> collectCitys = new List<string>();

        /// <summary>
        /// Read once in load; when false, export and mini program generation are refused, phone
        /// numbers are masked, and the callback ends the run after 20 rows.
        /// </summary>
        bool isAuth = false;//是否授权

        /// <summary>
        /// Parameterless delegate used to wrap the anonymous methods passed to Invoke and
        /// BeginInvoke.
        /// </summary>
        private delegate void DataPushDataHandler();

        public CityCollect()
        {
            InitializeComponent();
        }

        private void resize(object sender, EventArgs e)
        {
            // Recomputes input fonts and margins whenever the control's size changes.
            resizeHandle();
        }

        private void load(object sender, EventArgs e)
        {
            resizeHandle();
            //提取模块默认使用地图类型
            mapTypeInput.SelectedIndex = SysSet.Generate().DefaultMap;
            // Grid copy to clipboard is turned off.
            dataGrid.ClipboardCopyMode = DataGridViewClipboardCopyMode.Disable;

            // BeginInvoke queues the region loading on the UI thread so it runs after load
            // returns.
            this.BeginInvoke(new DataPushDataHandler(delegate ()
            {
                provinceAndCity = mapPoiExport.bean.Region.ProvinceAndCity();
                provinceInput.Items.Clear();
                // Placeholder at index 0; ProvinceInputChanged returns early when it is selected.
                provinceInput.Items.Add("--选择省份--");
                for (int i = 0; i < provinceAndCity.Count; i++)
                {
                    if (provinceAndCity[i].Depth == 1)
                    {
                        provinceInput.Items.Add(provinceAndCity[i].Name);
                        provinceMap.Add(provinceAndCity[i].Name, provinceAndCity[i].Id);
                    }
                }
                // Selecting the placeholder raises ProvinceInputChanged, which clears the city box
                // and returns.
                provinceInput.SelectedIndex = 0;
            }));

            // No run is active yet, so stop stays disabled until CollectPOITask enables it.
            stopBtn.Enabled = false;
            isAuth= AuthInfo.isAuth();
        }
        /// <summary>
        /// Treats tableLayoutPanel2's height as six rows; each input gets 67% of a row as height
        /// with half of that as font size, and the other 33% split into top and bottom margin.
        /// Example: height 328 gives 328/6 = 54, 54*0.67 = 36, font 18, margin (int)(54*0.33) = 17,
        /// then 17/2 = 8.
        /// </summary>
        private void resizeHandle()
        {
            var tableHight = (int)((tableLayoutPanel2.Height / 6) * 0.67);
            var fontHeight = tableHight / 2;
            // A panel shorter than 18 pixels gives a font size of 0, which a Font cannot take, so
            // the method leaves the inputs as they are.
            if (fontHeight <= 0) return;
            var margin = new Padding((int)((tableLayoutPanel2.Height / 6) * 0.33) / 2);
            this.mapTypeInput.Margin = margin;
            this.mapTypeInput.Font = new Font(mapTypeInput.Font.Name, fontHeight);

            this.mapAccessKey.Margin = margin;
            this.mapAccessKey.Font = new Font(mapAccessKey.Font.Name, fontHeight);

            this.provinceInput.Margin = margin;
            this.provinceInput.Font = new Font(provinceInput.Font.Name, fontHeight);

            this.citySelect.Margin = margin;
            this.citySelect.Font = new Font(citySelect.Font.Name, fontHeight);

            this.keyWordInput.Margin = margin;
            this.keyWordInput.Font = new Font(keyWordInput.Font.Name, fontHeight);

            this.companyNameExcludeInput.Margin = margin;
            this.companyNameExcludeInput.Font = new Font(companyNameExcludeInput.Font.Name, fontHeight);

            this.companyNameIncludeInput.Margin = margin;
            this.companyNameIncludeInput.Font = new Font(companyNameIncludeInput.Font.Name, fontHeight);
        }


        /// <summary>
        /// 地图切换
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MapType_SelectedIndexChanged(object sender, EventArgs e)
        {
            var userSet = UserSet.Generate();
            var mapType = mapTypeInput.SelectedItem.ToString();
            // A map with a saved custom key shows that key; otherwise the key box is emptied.
            if (userSet.isCustomKey(mapType))
            {
                mapAccessKey.Text = userSet.getMapKey(mapTypeInput.SelectedItem.ToString());
            }
            else
            {
                mapAccessKey.Text = "";
            }
        }

        /// <summary>
        /// 省份切换
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ProvinceInputChanged(object sender, EventArgs e)
        {
            // Cleared first so no cities of the previous province remain, including when the
            // placeholder is chosen.
            citySelect.Clear();

            var provinceName = provinceInput.SelectedItem.ToString();
            if (provinceName.Equals("--选择省份--"))
            {
                return;
            }
            List<string> cityItems = new List<string>();
            string provinceId = "";
            provinceMap.TryGetValue(provinceName, out provinceId);
            // Queued on the UI thread; every region whose Parent_id is the province's Id goes into
            // the city box's data source.
            this.BeginInvoke(new DataPushDataHandler(delegate ()
            {
                for (int i = 0; i < provinceAndCity.Count; i++)
                {
                    if (provinceAndCity[i] != null && provinceId.Equals(provinceAndCity[i].Parent_id))
                    {
                        cityItems.Add(provinceAndCity[i].Name);
                    }
                }
                citySelect.DataSource = cityItems;
                citySelect.DataBind(this);
            }));

        }

        //导出
        private async void export_Click(object sender, EventArgs e)
        {
            // The grid keeps its blank new-row at the end, so a count of 1 means no collected
            // data.
            if (dataGrid.Rows.Count <= 1)
            {
                MessageBox.Show("集采信息为空不能导出!", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            // Both dialog answers return; the export does not go on after the authorization
            // dialog.
            if (!isAuth)
            {
                var msgRs = MessageBox.Show("未授权不能导出!是否立即授权?", "提示信息", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
                if (msgRs == DialogResult.OK)
                {
                    showAuthForm();
                    return;
                }
                return;
            }

            // Yes is the first custom button (spreadsheet) and No the second (contact file);
            // Cancel does nothing.
            var rs = MessageBoxEx.Show("请选择导出数据格式", "提示", MessageBoxButtons.YesNoCancel, new string[] { "导出Excel", "导出通讯录" });
            if (rs.Equals(DialogResult.Yes))
            {
                exportExcel();
            }
            else if (rs.Equals(DialogResult.No))
            {
                exportVcf();
            }


        }

        private void exportExcel()
        {
            // Name is the keyword in parentheses, province, city text, and map type joined by
            // underscores. City text of 10 or more characters is cut to 10 plus "..":
            // "北京市,天津市,上海市" (11 chars) becomes "北京市,天津市,上海..".
            String fileName = "(" + keyWordInput.Text.Trim() + ")_" + provinceInput.SelectedItem.ToString() + "_"
                + (citySelect.Text.Trim().Length >= 10 ? citySelect.Text.Trim().Substring(0, 10) + ".." : citySelect.Text.Trim()) + "_"
                + mapTypeInput.SelectedItem.ToString();
            ExcelUtil.Export(fileName, dataGrid);
        }
        private void exportVcf()
        {
            // Same name as the spreadsheet export but without the parentheses around the keyword.
            String fileName = keyWordInput.Text.Trim() + "_" + provinceInput.SelectedItem.ToString() + "_"
                + (citySelect.Text.Trim().Length >= 10 ? citySelect.Text.Trim().Substring(0, 10) + ".." : citySelect.Text.Trim()) + "_"
                + mapTypeInput.SelectedItem.ToString();
            VCFUtil.Export(fileName, dataGrid);
        }

        //生成小程序二维码
        private void generateAppBtn_Click(object sender, EventArgs e)
        {
            // The same empty-grid and authorization checks as export_Click.
            if (dataGrid.Rows.Count <= 1)
            {
                MessageBox.Show("集采信息为空不能生成小程序!", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            if (!isAuth)
            {
                var msgRs = MessageBox.Show("未授权不能生成小程序!是否立即授权?", "提示信息", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
                if (msgRs == DialogResult.OK)
                {
                    showAuthForm();
                    return;
                }
                return;
            }
            // The QR form is shown first, then the collected list is saved, and the returned URL
            // is passed to the form to finish.
            var qr = new QrCode();
            qr.Show();
            String appUrl = SaveAppData(dataList);
            qr.Complate(appUrl);
        }

        private List<string> CollectCitys()
        {
            String cityText = citySelect.Text;
            // City box text is split into names by the same helper that splits keywords.
            return StringUtil.ReplaceIllegalSplitToList(cityText);
        }

        private List<Region> CollectDistrict(string cityName)
        {
            List<Region> regions = new List<Region>();
            if (string.IsNullOrEmpty(cityName))
            {
                return regions;
            }

            // This runs on the worker thread, so the province text is read through OnUi.
            string provinceName = OnUi(() => provinceInput.Text);
            string cityId = "";
            Region mcity = null;
            // Finds the city by name among depth-2 regions whose Merger_name contains the chosen
            // province, so a city name used in more than one province resolves to the selected
            // one.
            for (int j = 0; j < provinceAndCity.Count; j++)
            {
                if (provinceAndCity[j].Depth == 2 && provinceAndCity[j].Name.Equals(cityName)
                    && provinceAndCity[j].Merger_name.IndexOf(provinceName) >= 0)
                {
                    cityId = provinceAndCity[j].Id;
                    mcity = provinceAndCity[j];
                    break;
                }
            }
            // No matching city gives an empty list, and the worker then runs no search for that
            // name.
            if (cityId.Length <= 0)
            {
                return regions; // 区不存在
            }
            // These two cities have no district level, so the city region itself is returned as
            // the only search area.
            if ("中山市".Equals(mcity.Name) || "东莞市".Equals(mcity.Name))
            {
                regions.Add(mcity);
                return regions; //  直辖行政区 区不存在
            }

            //添加区s
            for (int j = 0; j < provinceAndCity.Count; j++)
            {
                if (provinceAndCity[j].Depth == 3 && cityId.Equals(provinceAndCity[j].Parent_id))
                {
                    regions.Add(provinceAndCity[j]);
                }
            }
            return regions;
        }

        private void startBtn_Click(object sender, EventArgs e)
        {
            // The city list is read here on the UI thread before the worker starts, because the
            // worker uses collectCitys directly.
            collectCitys = CollectCitys();
            CityCollect cityCollect = this;
            // A plain Thread is a foreground thread, so it keeps the process running until the
            // collection ends.
            new System.Threading.Thread(() =>
            {
                CollectPOITask(cityCollect);
            }).Start();
        }

        //开始采集
        private void CollectPOITask(CityCollect cityCollect)
        {
            try
            {
                var mapType = OnUi(() => mapTypeInput.SelectedItem.ToString());
                // Validation runs before isCollecting is set; each early return still passes
                // through the outer finally, which resets the buttons.
                if (collectCitys == null || collectCitys.Count <= 0)
                {
                    OnUi(() => MessageBox.Show("请选择需要采集的城市!", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Warning));
                    return;
                }
                if (string.IsNullOrEmpty(OnUi(() => keyWordInput.Text.Trim())))
                {
                    OnUi(() => MessageBox.Show("搜索关键字不能为空!", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Warning));
                    return;
                }
                // Limits one run to 3 cities and, below, 3 keywords, so it does at most 3 ×
                // districts × 3 searches.
                if (collectCitys.Count > 3)
                {
                    OnUi(() => MessageBox.Show("每次最多搜索3个城市!", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Information));
                    return;
                }
                var mapOperation = MapOperation.generate(mapType);
                var keyWords = OnUi(() => keyWordInput.Text.Trim());
                var keys = StringUtil.ReplaceIllegalSplitToList(keyWords);
                if (keys.Count > 3)
                {
                    OnUi(() => MessageBox.Show("每次最多搜索3个关键字!", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Information));
                    return;
                }
                // One parameter object is reused for every search: Keyword, City and District are
                // overwritten before each call, and every callback created in the loop holds this
                // same object.
                var searchParam = new SearchParam();
                // This method runs on a worker thread, so the inputs are read and the buttons
                // changed on the UI thread.
                Invoke(new DataPushDataHandler(delegate ()
                {
                    searchParam.MapType = mapTypeInput.SelectedItem.ToString();
                    searchParam.CompanyNameExclude = companyNameExcludeInput.Text.Trim();
                    searchParam.CompanyNameInclude = companyNameIncludeInput.Text.Trim();
                    searchParam.IsSkipEmptyPhone = isSkipEmptyPhoneCheck.Checked;
                    searchParam.IsOnlyCollectPhone = isOnlyCollectPhoneCheck.Checked;
                    searchParam.IsOnlySaveFirstPhone = isOnlySaveFirstPhoneCheck.Checked;
                    searchParam.ProvinceName = provinceInput.Text;
                }));

                isCollecting = true;
                Invoke(new DataPushDataHandler(delegate ()
                {
                    startBtn.Enabled = false;
                    startBtn.Text = "正在采集.";
                    stopBtn.Enabled = true;
                }));

                // The map operation gets the key stored for this map type in the user settings.
                mapOperation.SetMapKeys(UserSet.Generate().getMapKey(mapType));

                try
                {
                    // Loops city, then district, then keyword; isCollecting is checked after each
                    // keyword, district and city so that stop takes effect between searches.
                    for (int j = 0; j < collectCitys.Count; j++)
                    {
                        if (!string.IsNullOrEmpty(collectCitys[j]))
                        {
                            List<Region> regions = CollectDistrict(collectCitys[j]);
                            foreach(Region region in regions)
                            {
                                if (region != null)
                                {
                                    for (int i = 0; i < keys.Count; i++)
                                    {
                                        if (!string.IsNullOrEmpty(keys[i]))
                                        {
                                            searchParam.Keyword = keys[i];
                                            searchParam.City = collectCitys[j];
                                            searchParam.District = region;
                                            // Each search gets a new callback; the callback's
                                            // return value and BreakCollectException are its two
                                            // ways to end the run.
                                            mapOperation.search(searchParam,
                                                new SearchCallBackImpl(dataGrid, mapTypeInput, searchParam, startBtn, cityCollect, isAuth));
                                        }
                                        if (!isCollecting)
                                        {
                                            break;
                                        }
                                    }
                                }
                                if (!isCollecting)
                                {
                                    break;
                                }
                            }
                        }
                        if (!isCollecting)
                        {
                            break;
                        }
                    }
                }
                catch (BreakCollectException be)
                {
                    // A break from the callback, such as the trial limit, shows its message, after
                    // which the summary below still appears.
                    OnUi(() => MessageBox.Show(be.Message, "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Warning));
                }
                finally
                {
                    // Resets the flag and buttons before the summary box, so the UI is usable
                    // while the box is open.
                    isCollecting = false;
                    Invoke(new DataPushDataHandler(delegate ()
                    {
                        startBtn.Enabled = true;

                        startBtn.Text = "开始采集";
                        stopBtn.Enabled = false;
                    }));
                }
                // Subtracts the grid's blank new-row; the count covers all rows in the grid,
                // including earlier runs not cleared.
                OnUi(() => MessageBox.Show("采集结束共【" + (dataGrid.Rows.Count - 1) + "】条数据!", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Information));
            }
            // Nothing above this worker thread would catch these, so they are shown here.
            catch (BusException bex)
            {
                // The outer catches show errors from validation, the map operation, or any part of
                // the run.
                OnUi(() => MessageBox.Show(bex.Message, "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Warning));
            }
            catch (Exception ex)
            {
                OnUi(() => MessageBox.Show(ex.Message, "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Error));
            }
            finally
            {
                // Also runs after validation returns, so the buttons are restored even when no
                // search started.
                isCollecting = false;
                Invoke(new DataPushDataHandler(delegate ()
                {
                    startBtn.Enabled = true;

                    startBtn.Text = "开始采集";
                    stopBtn.Enabled = false;
                }));
            }
        }

        /// <summary>
        /// Runs f on the UI thread and returns its result, for the collection worker's reads and
        /// message boxes.
        /// </summary>
        private T OnUi<T>(Func<T> f)
        {
            // Invoke blocks the worker until the UI thread has run f and returns its result as
            // object, which is cast back to T.
            return (T)Invoke(f);
        }


        private void stopBtn_Click(object sender, EventArgs e)
        {
            // Only clears the flag; the search in progress finishes, and the worker stops at its
            // next check.
            isCollecting = false;
        }

        //申请KEY
        private void applyKeyBtn_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Without a configured tutorial page, built-in steps are shown and the selected map's
            // developer site is opened; otherwise the tutorial under the configured website is
            // opened.
            if (string.IsNullOrEmpty(SysSet.Generate().KeyApplyDoc))
            {
                var msgRs = MessageBox.Show("点击【确认】打开网页，【右上角注册】后进入控制台，【左边有一个应用管理】，【随便添加一个应用】，在【添加一个 key】，类型选择【web服务】，把生成好的key【复制到采集工具】，点击保存，就好了，可以申请多个，逗号隔开", "【" + mapTypeInput.SelectedItem.ToString() + "】免费申请地图KEY", MessageBoxButtons.OKCancel, MessageBoxIcon.Information);
                if (msgRs == DialogResult.OK)
                {
                    openMapKeyApply();
                }
            }
            else
            {
                var msgRs = MessageBox.Show("点击确认自动打开浏览器查看申请教程", "【" + mapTypeInput.SelectedItem.ToString() + "】免费申请地图KEY", MessageBoxButtons.OKCancel, MessageBoxIcon.Information);
                if (msgRs == DialogResult.OK)
                {
                    BrowserHelper.OpenBrowserUrl(SysSet.Generate().Website + "/" + SysSet.Generate().KeyApplyDoc);
                }
            }
        }

        private void openMapKeyApply()
        {
            var mapType = mapTypeInput.SelectedItem.ToString();
            var url = "";
            // Chooses the developer site by map name; any map other than the first two falls to
            // the third site.
            if ("高德地图".Equals(mapType))
            {
                url = "https://lbs.amap.com/";
            }
            else if ("腾讯地图".Equals(mapType))
            {
                url = "https://lbs.qq.com/";
            }
            else
            {
                url = "https://lbsyun.baidu.com/";
            }
            BrowserHelper.OpenBrowserUrl(url);
        }
        /// <summary>
        /// 保存地图授权KEY
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void saveMapKeyBtn_Click(object sender, EventArgs e)
        {
            var mapType = mapTypeInput.SelectedItem.ToString();
            var mapKey = mapAccessKey.Text.Trim();
            // An empty key, or one equal to the hint sentence below, is refused before anything is
            // stored.
            if (string.IsNullOrEmpty(mapKey))
            {
                MessageBox.Show("地图授权KEY不能为空!", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            if ("默认地图KEY使用用户较多,建议更换为自己的KEY".Equals(mapKey))
            {
                MessageBox.Show("请输入申请的KEY!", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            var userSet = UserSet.Generate();
            // The key is stored per map type and written to the user settings at once.
            userSet.setCustomMapKey(mapType, mapKey);
            userSet.save();
            MessageBox.Show("操作成功!", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
        /// <summary>
        /// 重置地图授权KEY
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void resetMapKeyBtn_Click(object sender, EventArgs e)
        {
            var mapType = mapTypeInput.SelectedItem.ToString();
            var userSet = UserSet.Generate();
            // An empty custom key is stored for the current map type and the box is cleared.
            userSet.setCustomMapKey(mapType, "");
            userSet.save();
            mapAccessKey.Text = "";
            MessageBox.Show("操作成功!", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// 单元格点击
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dataGrid_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            String clickColumnName = dataGrid.Columns[e.ColumnIndex].Name;
            // The header's own click comes with row index -1.
            if (clickColumnName == "companyName" && e.RowIndex >= 0)
            {
                String Id = dataGrid.Rows[e.RowIndex].Cells["ID"].Value.ToString();
                string name = dataGrid.Rows[e.RowIndex].Cells["companyName"].Value.ToString();
                // Address may be empty in the grid, so it defaults to an empty string.
                string address = "";
                if (dataGrid.Rows[e.RowIndex].Cells["address"].Value != null)
                {
                    address = dataGrid.Rows[e.RowIndex].Cells["address"].Value.ToString();
                }
                // latlng always holds at least a comma, so only an empty name stops the link here.
                var latlng = dataGrid.Rows[e.RowIndex].Cells["lat"].Value.ToString() + "," + dataGrid.Rows[e.RowIndex].Cells["lng"].Value.ToString();
                if (!(string.IsNullOrEmpty(name) || string.IsNullOrEmpty(latlng)))
                {
                    string url = detailPath(Id, name, address, latlng);
                    if (!string.IsNullOrEmpty(url))
                    {
                        BrowserHelper.OpenBrowserUrl(url);
                    }
                }

            }
        }
        /// <summary>
        /// The URL form depends on the map selected now: the first map uses the POI Id, the second
        /// coordinates with name and address, and the third the Id again. Any other map yields an
        /// empty string, and the caller then opens nothing.
        /// </summary>
        private string detailPath(string Id, string name, string address, string latlng)
        {
            if (!(string.IsNullOrEmpty(name) || string.IsNullOrEmpty(latlng)))
            {
                var url = "";
                if ("高德地图".Equals(mapTypeInput.SelectedItem.ToString()))
                {
                    url = "https://uri.amap.com/marker?poiid=" + Id;
                }
                else if ("腾讯地图".Equals(mapTypeInput.SelectedItem.ToString()))
                {
                    url = "https://apis.map.qq.com/uri/v1/marker?marker=coord:" + latlng + ";title:" + name + ";addr:" + address + "&referer=myapp";
                }
                else if ("百度地图".Equals(mapTypeInput.SelectedItem.ToString()))
                {
                    url = "http://api.map.baidu.com/place/detail?uid=" + Id + "&output=html&src=webapp.baidu.openAPIdemo";
                }
                return url;
            }
            return "";
        }

        private void showAuthForm()
        {
            var authForm = new AuthForm();
            // Modal; the caller returns right after it closes.
            authForm.ShowDialog();
        }

        private void clearBtn_Click(object sender, EventArgs e)
        {
            // Grid, de-dup map and export list are cleared together, so a later run can add the
            // same Ids again.
            dataGrid.Rows.Clear();
            dataGrid.Update();
            dataGridNameMap.Clear();
            dataList.Clear();
        }

        /// <summary>
        /// Receives each result batch from a map search, filters it with the run's settings, and
        /// appends the kept results to the grid and the export list.
        /// </summary>
        public class SearchCallBackImpl : SearchCallBack
        {
            private DataGridView dataGrid;
            private SearchParam searchParam;
            private Button startBtn;
            private CityCollect cityCollect;
            private ComboBox mapTypeInput;
            private bool isAuth;

            public SearchCallBackImpl(DataGridView dataGrid, ComboBox mapTypeInput, SearchParam searchParam, Button startBtn, CityCollect cityCollect, bool isAuth)
            {
                this.dataGrid = dataGrid;
                this.mapTypeInput = mapTypeInput;
                this.searchParam = searchParam;
                this.startBtn = startBtn;
                this.cityCollect = cityCollect;
                this.isAuth = isAuth;
            }

            /// <summary>
            /// Per result, the order is: de-dup, province check, save, include words, exclude
            /// words, empty phone, phone choice, mobile-only, then the row. It returns true only
            /// when the batch was not empty and collection is still on.
            /// </summary>
            public bool Run(List<POIResult> list)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    // The Id is recorded before any filter, so a result rejected below is also
                    // skipped when found again, until the grid is cleared.
                    if (CityCollect.dataGridNameMap.ContainsKey(list[i].Id))
                    {
                        continue;
                    }
                    CityCollect.dataGridNameMap.TryAdd(list[i].Id, list[i].Name);

                    //不属于所选省份的不采集
                    if (!(searchParam.City.IndexOf("直辖县") >= 0 || searchParam.ProvinceName.IndexOf("特别行政") >= 0
                        || list[i].CityName == null || list[i].CityName.Length <= 0
                        || searchParam.ProvinceName.Equals(list[i].ProvinceName)
                        || list[i].ProvinceName == null || list[i].ProvinceName.IndexOf(searchParam.ProvinceName) >= 0))
                    {
                        continue;
                    }

                    // The keyword is stored on the result and the result saved before the name and
                    // phone filters, so filtered results are saved too; a failure to save is
                    // ignored and the row goes on.
                    try
                    {
                        list[i].Keyword = searchParam.Keyword;
                        list[i].save();
                    }
                    catch (Exception)
                    {
                    }

                    //名称必须包含的词
                    if (!string.IsNullOrEmpty(searchParam.CompanyNameInclude))
                    {
                        // A name must contain at least one include word. Example: with "超市,便利",
                        // "某某便利店" is kept.
                        List<string> includeWords = StringUtil.ReplaceIllegalSplitToList(searchParam.CompanyNameInclude);
                        bool isInclude = false;
                        for (int j = 0; j < includeWords.Count; j++)
                        {
                            if (includeWords[j] != null && includeWords[j].Length > 0 && list[i].Name.IndexOf(includeWords[j]) >= 0)
                            {
                                isInclude = true;
                                break;
                            }
                        }
                        if (!isInclude)
                        {
                            continue;
                        }
                    }

                    //名称排除的词
                    if (!string.IsNullOrEmpty(searchParam.CompanyNameExclude))
                    {
                        bool isExclude = false;
                        // Replace swaps all full-width commas in one pass, so the loop body runs
                        // at most once; the result is written back into the shared searchParam.
                        while (searchParam.CompanyNameExclude.IndexOf('，') >= 0)
                        {
                            searchParam.CompanyNameExclude = searchParam.CompanyNameExclude.Replace('，', ',');
                        }
                        // A name containing any exclude word is dropped.
                        string[] excludeWords = searchParam.CompanyNameExclude.Split(',');
                        for (int j = 0; j < excludeWords.Length; j++)
                        {
                            if (excludeWords[j] != null && excludeWords[j].Length > 0 && list[i].Name.IndexOf(excludeWords[j]) >= 0)
                            {
                                isExclude = true;
                                break;
                            }
                        }
                        if (isExclude)
                        {
                            continue;
                        }
                    }

                    //联系方式为空不采集
                    if (searchParam.IsSkipEmptyPhone
                        && !(list[i].Tel != null && list[i].Tel.Count > 0 && list[i].Tel[0] != null && list[i].Tel[0].Length > 0))
                    {
                        continue;
                    }

                    string firstPhone = null;
                    // Picks the first 11-character entry, else the first entry. Example: a
                    // 12-character landline with a dash followed by an 11-digit number gives the
                    // 11-digit number.
                    if (searchParam.IsOnlySaveFirstPhone && list[i].Tel != null && list[i].Tel.Count > 0)
                    {
                        for (int j = 0; j < list[i].Tel.Count; j++)
                        {
                            if (list[i].Tel[j] != null && list[i].Tel[j].Length == 11)
                            {
                                firstPhone = list[i].Tel[j];
                                break;
                            }
                        }
                        if (string.IsNullOrEmpty(firstPhone))
                        {
                            firstPhone = list[i].Tel[0];
                        }
                    }

                    //只采集手机号码
                    if (searchParam.IsOnlyCollectPhone)
                    {
                        if (list[i].Tel == null || list[i].Tel.Count <= 0)
                        {
                            continue;
                        }
                        bool hasMobile = false;
                        for (int j = 0; j < list[i].Tel.Count; j++)
                        {
                            if (list[i].Tel[j] != null && list[i].Tel[j].Length == 11
                                && !list[i].Tel[j].Contains("-") && !list[i].Tel[j].Contains("("))
                            {
                                hasMobile = true;
                                firstPhone = list[i].Tel[j];
                                break;
                            }
                        }
                        if (!hasMobile)
                        {
                            continue;
                        }
                    }

                    // Invoke blocks until the row is added, so the captured i and firstPhone are
                    // still this result's values when the delegate reads them.
                    cityCollect.Invoke(new DataPushDataHandler(delegate ()
                    {
                        DataGridViewRow row = new DataGridViewRow();
                        row.CreateCells(dataGrid);
                        // Rows.Count still includes the blank new-row, so the first collected row
                        // is numbered 1.
                        row.Cells[0].Value = dataGrid.Rows.Count;
                        row.Cells[1].Value = list[i].Id;
                        row.Cells[2].Value = searchParam.Keyword;
                        row.Cells[3].Value = list[i].MapType;
                        row.Cells[4].Value = list[i].ProvinceName;
                        row.Cells[5].Value = list[i].CityName;
                        row.Cells[6].Value = list[i].DistrictName;
                        row.Cells[7].Value = list[i].Name;
                        string tel = "";
                        string latValue = list[i].Lat;
                        string lngValue = list[i].Lng;
                        string latlng = list[i].Lat + "," + list[i].Lng;
                        // With the first-phone option, only firstPhone or nothing is shown;
                        // otherwise a firstPhone set by the mobile-only filter wins, else all
                        // entries joined by commas.
                        if (searchParam.IsOnlySaveFirstPhone)
                        {
                            tel = firstPhone == null ? "" : firstPhone;
                        }
                        else if (firstPhone != null && firstPhone.Length > 0)
                        {
                            tel = firstPhone;
                        }
                        else
                        {
                            tel = list[i].Tel != null && list[i].Tel.Count > 0 ? string.Join(",", list[i].Tel) : "";
                        }
                        if (!isAuth)
                        {
                            tel = HideTel(tel);
                        }
                        row.Cells[8].Value = tel;
                        row.Cells[9].Value = list[i].Address;
                        row.Cells[10].Value = latValue;
                        row.Cells[11].Value = lngValue;
                        // The hidden Path column holds a spreadsheet HYPERLINK formula to the
                        // detail page, built from the current map selection.
                        row.Cells[12].Value = "=HYPERLINK(\"" + cityCollect.detailPath(list[i].Id, list[i].Name, list[i].Address, latlng) + "\")";
                        dataGrid.Rows.Add(row);
                        // Only results that passed every filter reach the export list.
                        CityCollect.dataList.Add(list[i]);
                    }));
                }

                cityCollect.Invoke(new DataPushDataHandler(delegate ()
                {
                    dataGrid.Update();
                    // Scrolls so the newest rows stay in view.
                    dataGrid.FirstDisplayedScrollingRowIndex = dataGrid.RowCount - 1;
                }));

                // RowCount includes the blank new-row, so the trial ends once 20 collected rows
                // exist; the exception is caught in CollectPOITask.
                if (!isAuth && dataGrid.RowCount > 20)
                {
                    throw new BreakCollectException("试用采集结束");
                }
                return list.Count != 0 && CityCollect.isCollecting;
            }

            /// <summary>
            /// Keeps the first 5 characters and adds six asterisks when longer than 5. An 11-digit
            /// number becomes 5 digits plus ******; shorter text is kept, and null or empty gives
            /// "".
            /// </summary>
            private string HideTel(string tel)
            {
                if (!string.IsNullOrEmpty(tel))
                {
                    if (tel.Length > 5)
                    {
                        tel = tel.Substring(0, 5) + "******";
                    }
                }
                else
                {
                    tel = "";
                }
                return tel;
            }
        }

        /// <summary>
        /// Disposes the designer container and then the base control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout: grid on the top 65%, and the lower part split 80/20 between the
        /// six-row input panel and the five-button panel. The grid's column order must match the
        /// cell indices 0 to 12 that the callback writes.
        /// </summary>
        private void InitializeComponent()
        {
            DataGridViewCellStyle columnHeaderStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle defaultCellStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle rowHeaderStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle companyNameCellStyle = new DataGridViewCellStyle();
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.tableLayoutPanel2 = new TableLayoutPanel();
            this.panel1 = new Panel();
            this.tableLayoutPanel4 = new TableLayoutPanel();
            this.companNameIncludeLabel = new Label();
            this.companNameExcludeLabel = new Label();
            this.keyWordLabel = new Label();
            this.mapTypeLabel = new Label();
            this.tableLayoutPanel5 = new TableLayoutPanel();
            this.mapTypeInput = new ComboBox();
            this.saveMapKeyBtn = new Button();
            this.resetMapKey = new Button();
            this.applyKeyBtn = new LinkLabel();
            this.mapAccessKey = new TextBoxEx();
            this.collectAreaLabel = new Label();
            this.tableLayoutPanel6 = new TableLayoutPanel();
            this.citySelect = new MultipleComboBoxEx();
            this.provinceInput = new ComboBox();
            this.tableLayoutPanel7 = new TableLayoutPanel();
            this.isSkipEmptyPhoneCheck = new CheckBox();
            this.isOnlyCollectPhoneCheck = new CheckBox();
            this.isOnlySaveFirstPhoneCheck = new CheckBox();
            this.keyWordInput = new TextBoxEx();
            this.companyNameExcludeInput = new TextBoxEx();
            this.companyNameIncludeInput = new TextBoxEx();
            this.panel2 = new Panel();
            this.tableLayoutPanel3 = new TableLayoutPanel();
            this.startBtn = new Button();
            this.stopBtn = new Button();
            this.exportBtn = new Button();
            this.generateAppBtn = new Button();
            this.panel3 = new Panel();
            this.dataGrid = new DataGridView();
            this.no = new DataGridViewTextBoxColumn();
            this.ID = new DataGridViewTextBoxColumn();
            this.keyword = new DataGridViewTextBoxColumn();
            this.mapType = new DataGridViewTextBoxColumn();
            this.province = new DataGridViewTextBoxColumn();
            this.city = new DataGridViewTextBoxColumn();
            this.district = new DataGridViewTextBoxColumn();
            this.companyName = new DataGridViewTextBoxColumn();
            this.phone = new DataGridViewTextBoxColumn();
            this.address = new DataGridViewTextBoxColumn();
            this.lat = new DataGridViewTextBoxColumn();
            this.lng = new DataGridViewTextBoxColumn();
            this.Path = new DataGridViewTextBoxColumn();
            this.clearBtn = new Button();
            this.tableLayoutPanel1.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.panel1.SuspendLayout();
            this.tableLayoutPanel4.SuspendLayout();
            this.tableLayoutPanel5.SuspendLayout();
            this.tableLayoutPanel6.SuspendLayout();
            this.tableLayoutPanel7.SuspendLayout();
            this.panel2.SuspendLayout();
            this.tableLayoutPanel3.SuspendLayout();
            this.panel3.SuspendLayout();
            ((ISupportInitialize)(this.dataGrid)).BeginInit();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel2, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.panel3, 0, 0);
            this.tableLayoutPanel1.Dock = DockStyle.Fill;
            this.tableLayoutPanel1.Location = new Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 65.34F));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 34.66F));
            this.tableLayoutPanel1.Size = new Size(930, 944);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.ColumnCount = 2;
            this.tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 80.25F));
            this.tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 19.75F));
            this.tableLayoutPanel2.Controls.Add(this.panel1, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.panel2, 1, 0);
            this.tableLayoutPanel2.Dock = DockStyle.Fill;
            this.tableLayoutPanel2.Location = new Point(0, 616);
            this.tableLayoutPanel2.Margin = new Padding(0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 1;
            this.tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel2.Size = new Size(930, 328);
            this.tableLayoutPanel2.TabIndex = 5;
            // 
            // panel1
            // 
            this.panel1.BorderStyle = BorderStyle.FixedSingle;
            this.panel1.Controls.Add(this.tableLayoutPanel4);
            this.panel1.Dock = DockStyle.Fill;
            this.panel1.Location = new Point(3, 3);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(740, 322);
            this.panel1.TabIndex = 0;
            // 
            // tableLayoutPanel4
            // 
            this.tableLayoutPanel4.ColumnCount = 2;
            this.tableLayoutPanel4.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 19.05145F));
            this.tableLayoutPanel4.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 80.94855F));
            this.tableLayoutPanel4.Controls.Add(this.companNameIncludeLabel, 0, 4);
            this.tableLayoutPanel4.Controls.Add(this.companNameExcludeLabel, 0, 3);
            this.tableLayoutPanel4.Controls.Add(this.keyWordLabel, 0, 2);
            this.tableLayoutPanel4.Controls.Add(this.mapTypeLabel, 0, 0);
            this.tableLayoutPanel4.Controls.Add(this.tableLayoutPanel5, 1, 0);
            this.tableLayoutPanel4.Controls.Add(this.collectAreaLabel, 0, 1);
            this.tableLayoutPanel4.Controls.Add(this.tableLayoutPanel6, 1, 1);
            this.tableLayoutPanel4.Controls.Add(this.tableLayoutPanel7, 1, 5);
            this.tableLayoutPanel4.Controls.Add(this.keyWordInput, 1, 2);
            this.tableLayoutPanel4.Controls.Add(this.companyNameExcludeInput, 1, 3);
            this.tableLayoutPanel4.Controls.Add(this.companyNameIncludeInput, 1, 4);
            this.tableLayoutPanel4.Dock = DockStyle.Fill;
            this.tableLayoutPanel4.Font = new Font("宋体", 15.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            this.tableLayoutPanel4.Location = new Point(0, 0);
            this.tableLayoutPanel4.Margin = new Padding(0);
            this.tableLayoutPanel4.Name = "tableLayoutPanel4";
            this.tableLayoutPanel4.Padding = new Padding(3);
            this.tableLayoutPanel4.RowCount = 6;
            this.tableLayoutPanel4.RowStyles.Add(new RowStyle(SizeType.Percent, 16.66667F));
            this.tableLayoutPanel4.RowStyles.Add(new RowStyle(SizeType.Percent, 16.66667F));
            this.tableLayoutPanel4.RowStyles.Add(new RowStyle(SizeType.Percent, 16.66667F));
            this.tableLayoutPanel4.RowStyles.Add(new RowStyle(SizeType.Percent, 16.66667F));
            this.tableLayoutPanel4.RowStyles.Add(new RowStyle(SizeType.Percent, 16.66667F));
            this.tableLayoutPanel4.RowStyles.Add(new RowStyle(SizeType.Percent, 16.66667F));
            this.tableLayoutPanel4.Size = new Size(738, 320);
            this.tableLayoutPanel4.TabIndex = 1;
            // 
            // companNameIncludeLabel
            // 
            this.companNameIncludeLabel.AutoSize = true;
            this.companNameIncludeLabel.Dock = DockStyle.Fill;
            this.companNameIncludeLabel.Font = new Font("宋体", 10F);
            this.companNameIncludeLabel.Location = new Point(6, 211);
            this.companNameIncludeLabel.Name = "companNameIncludeLabel";
            this.companNameIncludeLabel.Size = new Size(133, 52);
            this.companNameIncludeLabel.TabIndex = 18;
            this.companNameIncludeLabel.Text = "名称必须包含的词：";
            this.companNameIncludeLabel.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // companNameExcludeLabel
            // 
            this.companNameExcludeLabel.AutoSize = true;
            this.companNameExcludeLabel.Dock = DockStyle.Fill;
            this.companNameExcludeLabel.Font = new Font("宋体", 10F);
            this.companNameExcludeLabel.Location = new Point(6, 159);
            this.companNameExcludeLabel.Name = "companNameExcludeLabel";
            this.companNameExcludeLabel.Size = new Size(133, 52);
            this.companNameExcludeLabel.TabIndex = 16;
            this.companNameExcludeLabel.Text = "名称排除的词：";
            this.companNameExcludeLabel.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // keyWordLabel
            // 
            this.keyWordLabel.AutoSize = true;
            this.keyWordLabel.Dock = DockStyle.Fill;
            this.keyWordLabel.Font = new Font("宋体", 10F);
            this.keyWordLabel.Location = new Point(6, 107);
            this.keyWordLabel.Name = "keyWordLabel";
            this.keyWordLabel.Size = new Size(133, 52);
            this.keyWordLabel.TabIndex = 14;
            this.keyWordLabel.Text = "搜索关键字(必填)：";
            this.keyWordLabel.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // mapTypeLabel
            // 
            this.mapTypeLabel.AutoSize = true;
            this.mapTypeLabel.Dock = DockStyle.Fill;
            this.mapTypeLabel.Font = new Font("宋体", 10F);
            this.mapTypeLabel.Location = new Point(6, 3);
            this.mapTypeLabel.Name = "mapTypeLabel";
            this.mapTypeLabel.Size = new Size(133, 52);
            this.mapTypeLabel.TabIndex = 3;
            this.mapTypeLabel.Text = "地图类型(必选)：";
            this.mapTypeLabel.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // tableLayoutPanel5
            // 
            this.tableLayoutPanel5.ColumnCount = 5;
            this.tableLayoutPanel5.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33.83585F));
            this.tableLayoutPanel5.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 66.16415F));
            this.tableLayoutPanel5.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 60F));
            this.tableLayoutPanel5.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 60F));
            this.tableLayoutPanel5.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 65F));
            this.tableLayoutPanel5.Controls.Add(this.mapTypeInput, 0, 0);
            this.tableLayoutPanel5.Controls.Add(this.saveMapKeyBtn, 2, 0);
            this.tableLayoutPanel5.Controls.Add(this.resetMapKey, 3, 0);
            this.tableLayoutPanel5.Controls.Add(this.applyKeyBtn, 4, 0);
            this.tableLayoutPanel5.Controls.Add(this.mapAccessKey, 1, 0);
            this.tableLayoutPanel5.Dock = DockStyle.Fill;
            this.tableLayoutPanel5.Location = new Point(142, 3);
            this.tableLayoutPanel5.Margin = new Padding(0);
            this.tableLayoutPanel5.Name = "tableLayoutPanel5";
            this.tableLayoutPanel5.RowCount = 1;
            this.tableLayoutPanel5.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel5.Size = new Size(593, 52);
            this.tableLayoutPanel5.TabIndex = 11;
            // 
            // mapTypeInput
            // 
            this.mapTypeInput.Dock = DockStyle.Fill;
            this.mapTypeInput.DropDownStyle = ComboBoxStyle.DropDownList;
            this.mapTypeInput.FormattingEnabled = true;
            this.mapTypeInput.Items.AddRange(new object[] {
            "高德地图",
            "腾讯地图",
            "百度地图"});
            this.mapTypeInput.Location = new Point(3, 3);
            this.mapTypeInput.Name = "mapTypeInput";
            this.mapTypeInput.Size = new Size(132, 29);
            this.mapTypeInput.TabIndex = 24;
            this.mapTypeInput.SelectedIndexChanged += new EventHandler(this.MapType_SelectedIndexChanged);
            // 
            // saveMapKeyBtn
            // 
            this.saveMapKeyBtn.Dock = DockStyle.Fill;
            this.saveMapKeyBtn.Font = new Font("宋体", 10F);
            this.saveMapKeyBtn.Location = new Point(410, 3);
            this.saveMapKeyBtn.Name = "saveMapKeyBtn";
            this.saveMapKeyBtn.Size = new Size(54, 46);
            this.saveMapKeyBtn.TabIndex = 18;
            this.saveMapKeyBtn.Text = "保存";
            this.saveMapKeyBtn.UseVisualStyleBackColor = true;
            this.saveMapKeyBtn.Click += new EventHandler(this.saveMapKeyBtn_Click);
            // 
            // resetMapKey
            // 
            this.resetMapKey.Dock = DockStyle.Fill;
            this.resetMapKey.Font = new Font("宋体", 10F);
            this.resetMapKey.Location = new Point(470, 3);
            this.resetMapKey.Name = "resetMapKey";
            this.resetMapKey.Size = new Size(54, 46);
            this.resetMapKey.TabIndex = 19;
            this.resetMapKey.Text = "重置";
            this.resetMapKey.UseVisualStyleBackColor = true;
            this.resetMapKey.Click += new EventHandler(this.resetMapKeyBtn_Click);
            // 
            // applyKeyBtn
            // 
            this.applyKeyBtn.AutoSize = true;
            this.applyKeyBtn.Dock = DockStyle.Fill;
            this.applyKeyBtn.Font = new Font("宋体", 10F);
            this.applyKeyBtn.LinkColor = Color.FromArgb(1, 170, 237);
            this.applyKeyBtn.Location = new Point(530, 0);
            this.applyKeyBtn.Name = "applyKeyBtn";
            this.applyKeyBtn.Size = new Size(60, 52);
            this.applyKeyBtn.TabIndex = 21;
            this.applyKeyBtn.TabStop = true;
            this.applyKeyBtn.Text = "申请KEY";
            this.applyKeyBtn.TextAlign = ContentAlignment.MiddleCenter;
            this.applyKeyBtn.LinkClicked += new LinkLabelLinkClickedEventHandler(this.applyKeyBtn_LinkClicked);
            // 
            // mapAccessKey
            // 
            this.mapAccessKey.Dock = DockStyle.Fill;
            this.mapAccessKey.Location = new Point(141, 3);
            this.mapAccessKey.Name = "mapAccessKey";
            this.mapAccessKey.PlaceHolderStr = "默认地图KEY使用用户较多,建议更换为自己的KEY(多个逗号隔开)";
            this.mapAccessKey.Size = new Size(263, 31);
            this.mapAccessKey.TabIndex = 23;
            // 
            // collectAreaLabel
            // 
            this.collectAreaLabel.AutoSize = true;
            this.collectAreaLabel.Dock = DockStyle.Fill;
            this.collectAreaLabel.Font = new Font("宋体", 10F);
            this.collectAreaLabel.Location = new Point(6, 55);
            this.collectAreaLabel.Name = "collectAreaLabel";
            this.collectAreaLabel.Size = new Size(133, 52);
            this.collectAreaLabel.TabIndex = 12;
            this.collectAreaLabel.Text = "采集区域(必选)：";
            this.collectAreaLabel.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // tableLayoutPanel6
            // 
            this.tableLayoutPanel6.ColumnCount = 2;
            this.tableLayoutPanel6.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33.84F));
            this.tableLayoutPanel6.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 66.16F));
            this.tableLayoutPanel6.Controls.Add(this.citySelect, 1, 0);
            this.tableLayoutPanel6.Controls.Add(this.provinceInput, 0, 0);
            this.tableLayoutPanel6.Dock = DockStyle.Fill;
            this.tableLayoutPanel6.Location = new Point(142, 55);
            this.tableLayoutPanel6.Margin = new Padding(0);
            this.tableLayoutPanel6.Name = "tableLayoutPanel6";
            this.tableLayoutPanel6.RowCount = 1;
            this.tableLayoutPanel6.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel6.Size = new Size(593, 52);
            this.tableLayoutPanel6.TabIndex = 13;
            // 
            // citySelect
            // 
            this.citySelect.DisplayFiled = null;
            this.citySelect.Dock = DockStyle.Fill;
            this.citySelect.DrawMode = DrawMode.OwnerDrawFixed;
            this.citySelect.DropDownHeight = 1;
            this.citySelect.FormattingEnabled = true;
            this.citySelect.IntegralHeight = false;
            this.citySelect.Location = new Point(203, 3);
            this.citySelect.Name = "citySelect";
            this.citySelect.Size = new Size(387, 32);
            this.citySelect.TabIndex = 20;
            this.citySelect.ValueFiled = null;
            // 
            // provinceInput
            // 
            this.provinceInput.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
            | AnchorStyles.Left)
            | AnchorStyles.Right)));
            this.provinceInput.DropDownStyle = ComboBoxStyle.DropDownList;
            this.provinceInput.FormattingEnabled = true;
            this.provinceInput.Location = new Point(0, 0);
            this.provinceInput.Margin = new Padding(0);
            this.provinceInput.Name = "provinceInput";
            this.provinceInput.Size = new Size(200, 29);
            this.provinceInput.TabIndex = 1;
            this.provinceInput.SelectedIndexChanged += new EventHandler(this.ProvinceInputChanged);
            // 
            // tableLayoutPanel7
            // 
            this.tableLayoutPanel7.ColumnCount = 3;
            this.tableLayoutPanel7.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33.33333F));
            this.tableLayoutPanel7.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33.33333F));
            this.tableLayoutPanel7.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33.33333F));
            this.tableLayoutPanel7.Controls.Add(this.isSkipEmptyPhoneCheck, 0, 0);
            this.tableLayoutPanel7.Controls.Add(this.isOnlyCollectPhoneCheck, 2, 0);
            this.tableLayoutPanel7.Controls.Add(this.isOnlySaveFirstPhoneCheck, 1, 0);
            this.tableLayoutPanel7.Dock = DockStyle.Fill;
            this.tableLayoutPanel7.Location = new Point(145, 266);
            this.tableLayoutPanel7.Name = "tableLayoutPanel7";
            this.tableLayoutPanel7.RowCount = 1;
            this.tableLayoutPanel7.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel7.Size = new Size(587, 48);
            this.tableLayoutPanel7.TabIndex = 20;
            // 
            // isSkipEmptyPhoneCheck
            // 
            this.isSkipEmptyPhoneCheck.AutoSize = true;
            this.isSkipEmptyPhoneCheck.Dock = DockStyle.Fill;
            this.isSkipEmptyPhoneCheck.Font = new Font("宋体", 10F);
            this.isSkipEmptyPhoneCheck.Location = new Point(3, 3);
            this.isSkipEmptyPhoneCheck.Name = "isSkipEmptyPhoneCheck";
            this.isSkipEmptyPhoneCheck.Size = new Size(189, 42);
            this.isSkipEmptyPhoneCheck.TabIndex = 16;
            this.isSkipEmptyPhoneCheck.Text = "联系方式为空不采集";
            this.isSkipEmptyPhoneCheck.UseVisualStyleBackColor = true;
            // 
            // isOnlyCollectPhoneCheck
            // 
            this.isOnlyCollectPhoneCheck.AutoSize = true;
            this.isOnlyCollectPhoneCheck.Dock = DockStyle.Fill;
            this.isOnlyCollectPhoneCheck.Font = new Font("宋体", 10F);
            this.isOnlyCollectPhoneCheck.Location = new Point(393, 3);
            this.isOnlyCollectPhoneCheck.Name = "isOnlyCollectPhoneCheck";
            this.isOnlyCollectPhoneCheck.Size = new Size(191, 42);
            this.isOnlyCollectPhoneCheck.TabIndex = 18;
            this.isOnlyCollectPhoneCheck.Text = "只采集联系方式为手机号码";
            this.isOnlyCollectPhoneCheck.UseVisualStyleBackColor = true;
            // 
            // isOnlySaveFirstPhoneCheck
            // 
            this.isOnlySaveFirstPhoneCheck.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
            | AnchorStyles.Left)
            | AnchorStyles.Right)));
            this.isOnlySaveFirstPhoneCheck.AutoSize = true;
            this.isOnlySaveFirstPhoneCheck.Font = new Font("宋体", 10F);
            this.isOnlySaveFirstPhoneCheck.Location = new Point(198, 3);
            this.isOnlySaveFirstPhoneCheck.Name = "isOnlySaveFirstPhoneCheck";
            this.isOnlySaveFirstPhoneCheck.Size = new Size(189, 42);
            this.isOnlySaveFirstPhoneCheck.TabIndex = 19;
            this.isOnlySaveFirstPhoneCheck.Text = "多个联系方式保留第一个";
            this.isOnlySaveFirstPhoneCheck.UseVisualStyleBackColor = true;
            // 
            // keyWordInput
            // 
            this.keyWordInput.Dock = DockStyle.Fill;
            this.keyWordInput.Location = new Point(145, 110);
            this.keyWordInput.Name = "keyWordInput";
            this.keyWordInput.PlaceHolderStr = "示例:超市,餐饮,饭店";
            this.keyWordInput.Size = new Size(587, 31);
            this.keyWordInput.TabIndex = 21;
            // 
            // companyNameExcludeInput
            // 
            this.companyNameExcludeInput.Dock = DockStyle.Fill;
            this.companyNameExcludeInput.Location = new Point(145, 162);
            this.companyNameExcludeInput.Name = "companyNameExcludeInput";
            this.companyNameExcludeInput.PlaceHolderStr = "多个时逗号隔开例如: A,B,C";
            this.companyNameExcludeInput.Size = new Size(587, 31);
            this.companyNameExcludeInput.TabIndex = 22;
            // 
            // companyNameIncludeInput
            // 
            this.companyNameIncludeInput.Dock = DockStyle.Fill;
            this.companyNameIncludeInput.Location = new Point(145, 214);
            this.companyNameIncludeInput.Name = "companyNameIncludeInput";
            this.companyNameIncludeInput.PlaceHolderStr = "多个时逗号隔开包含任意一个即可例如: A,B,C";
            this.companyNameIncludeInput.Size = new Size(587, 31);
            this.companyNameIncludeInput.TabIndex = 23;
            // 
            // panel2
            // 
            this.panel2.BorderStyle = BorderStyle.FixedSingle;
            this.panel2.Controls.Add(this.tableLayoutPanel3);
            this.panel2.Dock = DockStyle.Fill;
            this.panel2.Location = new Point(749, 3);
            this.panel2.Name = "panel2";
            this.panel2.Size = new Size(178, 322);
            this.panel2.TabIndex = 1;
            // 
            // tableLayoutPanel3
            // 
            this.tableLayoutPanel3.ColumnCount = 1;
            this.tableLayoutPanel3.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel3.Controls.Add(this.clearBtn, 0, 4);
            this.tableLayoutPanel3.Controls.Add(this.startBtn, 0, 0);
            this.tableLayoutPanel3.Controls.Add(this.stopBtn, 0, 1);
            this.tableLayoutPanel3.Controls.Add(this.exportBtn, 0, 2);
            this.tableLayoutPanel3.Controls.Add(this.generateAppBtn, 0, 3);
            this.tableLayoutPanel3.Dock = DockStyle.Fill;
            this.tableLayoutPanel3.Location = new Point(0, 0);
            this.tableLayoutPanel3.Margin = new Padding(4, 3, 4, 3);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            this.tableLayoutPanel3.Padding = new Padding(4, 2, 4, 2);
            this.tableLayoutPanel3.RowCount = 5;
            this.tableLayoutPanel3.RowStyles.Add(new RowStyle(SizeType.Percent, 20F));
            this.tableLayoutPanel3.RowStyles.Add(new RowStyle(SizeType.Percent, 20F));
            this.tableLayoutPanel3.RowStyles.Add(new RowStyle(SizeType.Percent, 20F));
            this.tableLayoutPanel3.RowStyles.Add(new RowStyle(SizeType.Percent, 20F));
            this.tableLayoutPanel3.RowStyles.Add(new RowStyle(SizeType.Percent, 20F));
            this.tableLayoutPanel3.Size = new Size(176, 320);
            this.tableLayoutPanel3.TabIndex = 1;
            // 
            // startBtn
            // 
            this.startBtn.Dock = DockStyle.Fill;
            this.startBtn.Font = new Font("宋体", 11F);
            this.startBtn.Location = new Point(10, 7);
            this.startBtn.Margin = new Padding(6, 5, 6, 5);
            this.startBtn.Name = "startBtn";
            this.startBtn.Size = new Size(156, 53);
            this.startBtn.TabIndex = 0;
            this.startBtn.Text = "开始采集";
            this.startBtn.UseVisualStyleBackColor = true;
            this.startBtn.Click += new EventHandler(this.startBtn_Click);
            // 
            // stopBtn
            // 
            this.stopBtn.Dock = DockStyle.Fill;
            this.stopBtn.Font = new Font("宋体", 11F);
            this.stopBtn.Location = new Point(10, 70);
            this.stopBtn.Margin = new Padding(6, 5, 6, 5);
            this.stopBtn.Name = "stopBtn";
            this.stopBtn.Size = new Size(156, 53);
            this.stopBtn.TabIndex = 1;
            this.stopBtn.Text = "停止采集";
            this.stopBtn.UseVisualStyleBackColor = true;
            this.stopBtn.Click += new EventHandler(this.stopBtn_Click);
            // 
            // exportBtn
            // 
            this.exportBtn.Dock = DockStyle.Fill;
            this.exportBtn.Font = new Font("宋体", 11F);
            this.exportBtn.Location = new Point(10, 133);
            this.exportBtn.Margin = new Padding(6, 5, 6, 5);
            this.exportBtn.Name = "exportBtn";
            this.exportBtn.Size = new Size(156, 53);
            this.exportBtn.TabIndex = 2;
            this.exportBtn.Text = "导出数据";
            this.exportBtn.UseVisualStyleBackColor = true;
            this.exportBtn.Click += new EventHandler(this.export_Click);
            // 
            // generateAppBtn
            // 
            this.generateAppBtn.Dock = DockStyle.Fill;
            this.generateAppBtn.Font = new Font("宋体", 11F);
            this.generateAppBtn.Location = new Point(10, 196);
            this.generateAppBtn.Margin = new Padding(6, 5, 6, 5);
            this.generateAppBtn.Name = "generateAppBtn";
            this.generateAppBtn.Size = new Size(156, 53);
            this.generateAppBtn.TabIndex = 3;
            this.generateAppBtn.Text = "生成小程序";
            this.generateAppBtn.UseVisualStyleBackColor = true;
            this.generateAppBtn.Click += new EventHandler(this.generateAppBtn_Click);
            // 
            // panel3
            // 
            this.panel3.BorderStyle = BorderStyle.FixedSingle;
            this.panel3.Controls.Add(this.dataGrid);
            this.panel3.Dock = DockStyle.Fill;
            this.panel3.Location = new Point(3, 3);
            this.panel3.Name = "panel3";
            this.panel3.Size = new Size(924, 610);
            this.panel3.TabIndex = 6;
            // 
            // dataGrid
            // 
            this.dataGrid.BackgroundColor = SystemColors.Window;
            this.dataGrid.BorderStyle = BorderStyle.None;
            columnHeaderStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            columnHeaderStyle.BackColor = SystemColors.Control;
            columnHeaderStyle.Font = new Font("宋体", 10F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            columnHeaderStyle.ForeColor = SystemColors.WindowText;
            columnHeaderStyle.SelectionBackColor = SystemColors.Highlight;
            columnHeaderStyle.SelectionForeColor = SystemColors.HighlightText;
            columnHeaderStyle.WrapMode = DataGridViewTriState.True;
            this.dataGrid.ColumnHeadersDefaultCellStyle = columnHeaderStyle;
            this.dataGrid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGrid.Columns.AddRange(new DataGridViewColumn[] {
            this.no,
            this.ID,
            this.keyword,
            this.mapType,
            this.province,
            this.city,
            this.district,
            this.companyName,
            this.phone,
            this.address,
            this.lat,
            this.lng,
            this.Path});
            defaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            defaultCellStyle.BackColor = SystemColors.Window;
            defaultCellStyle.Font = new Font("宋体", 10F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            defaultCellStyle.ForeColor = SystemColors.ControlText;
            defaultCellStyle.SelectionBackColor = SystemColors.Highlight;
            defaultCellStyle.SelectionForeColor = SystemColors.HighlightText;
            defaultCellStyle.WrapMode = DataGridViewTriState.False;
            this.dataGrid.DefaultCellStyle = defaultCellStyle;
            this.dataGrid.Dock = DockStyle.Fill;
            this.dataGrid.Location = new Point(0, 0);
            this.dataGrid.Name = "dataGrid";
            rowHeaderStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            rowHeaderStyle.BackColor = SystemColors.Control;
            rowHeaderStyle.Font = new Font("宋体", 10F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            rowHeaderStyle.ForeColor = SystemColors.WindowText;
            rowHeaderStyle.SelectionBackColor = SystemColors.Highlight;
            rowHeaderStyle.SelectionForeColor = SystemColors.HighlightText;
            rowHeaderStyle.WrapMode = DataGridViewTriState.True;
            this.dataGrid.RowHeadersDefaultCellStyle = rowHeaderStyle;
            this.dataGrid.RowHeadersVisible = false;
            this.dataGrid.RowTemplate.Height = 23;
            this.dataGrid.Size = new Size(922, 608);
            this.dataGrid.TabIndex = 4;
            this.dataGrid.CellContentClick += new DataGridViewCellEventHandler(this.dataGrid_CellContentClick);
            // 
            // no
            // 
            this.no.FillWeight = 80F;
            this.no.Frozen = true;
            this.no.HeaderText = "序号";
            this.no.Name = "no";
            this.no.ReadOnly = true;
            this.no.Width = 60;
            // 
            // ID
            // 
            this.ID.Frozen = true;
            this.ID.HeaderText = "ID";
            this.ID.Name = "ID";
            this.ID.Visible = false;
            // 
            // keyword
            // 
            this.keyword.HeaderText = "关键字";
            this.keyword.Name = "keyword";
            this.keyword.Width = 65;
            // 
            // mapType
            // 
            this.mapType.HeaderText = "地图";
            this.mapType.Name = "mapType";
            this.mapType.ReadOnly = true;
            this.mapType.Width = 65;
            // 
            // province
            // 
            this.province.HeaderText = "省份";
            this.province.Name = "province";
            this.province.ReadOnly = true;
            this.province.Width = 65;
            // 
            // city
            // 
            this.city.HeaderText = "城市";
            this.city.Name = "city";
            this.city.ReadOnly = true;
            this.city.Width = 65;
            // 
            // district
            // 
            this.district.HeaderText = "区县";
            this.district.Name = "district";
            this.district.ReadOnly = true;
            this.district.Width = 65;
            // 
            // companyName
            // 
            companyNameCellStyle.ForeColor = Color.FromArgb(1, 170, 237);
            this.companyName.DefaultCellStyle = companyNameCellStyle;
            this.companyName.HeaderText = "名称";
            this.companyName.MinimumWidth = 120;
            this.companyName.Name = "companyName";
            this.companyName.ReadOnly = true;
            this.companyName.Width = 165;
            // 
            // phone
            // 
            this.phone.HeaderText = "联系方式";
            this.phone.Name = "phone";
            this.phone.ReadOnly = true;
            // 
            // address
            // 
            this.address.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.address.HeaderText = "地址";
            this.address.Name = "address";
            this.address.ReadOnly = true;
            // 
            // lat
            // 
            this.lat.HeaderText = "纬度";
            this.lat.Name = "lat";
            this.lat.ReadOnly = true;
            this.lat.Width = 60;
            // 
            // lng
            // 
            this.lng.HeaderText = "经度";
            this.lng.Name = "lng";
            this.lng.ReadOnly = true;
            this.lng.Width = 60;
            // 
            // Path
            // 
            this.Path.FillWeight = 120F;
            this.Path.HeaderText = "详情";
            this.Path.Name = "Path";
            this.Path.Visible = false;
            // 
            // clearBtn
            // 
            this.clearBtn.Dock = DockStyle.Fill;
            this.clearBtn.Font = new Font("宋体", 11F);
            this.clearBtn.Location = new Point(10, 259);
            this.clearBtn.Margin = new Padding(6, 5, 6, 5);
            this.clearBtn.Name = "clearBtn";
            this.clearBtn.Size = new Size(156, 54);
            this.clearBtn.TabIndex = 4;
            this.clearBtn.Text = "清理表格";
            this.clearBtn.UseVisualStyleBackColor = true;
            this.clearBtn.Click += new EventHandler(this.clearBtn_Click);
            // 
            // CityCollect
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "CityCollect";
            this.Size = new Size(930, 944);
            this.Load += new EventHandler(this.load);
            this.Resize += new EventHandler(this.resize);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel2.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.tableLayoutPanel4.ResumeLayout(false);
            this.tableLayoutPanel4.PerformLayout();
            this.tableLayoutPanel5.ResumeLayout(false);
            this.tableLayoutPanel5.PerformLayout();
            this.tableLayoutPanel6.ResumeLayout(false);
            this.tableLayoutPanel7.ResumeLayout(false);
            this.tableLayoutPanel7.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.tableLayoutPanel3.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            ((ISupportInitialize)(this.dataGrid)).EndInit();
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Designer container, released in Dispose when not null.
        /// </summary>
        private IContainer components = null;
        private TableLayoutPanel tableLayoutPanel1;
        private Panel panel3;
        private DataGridView dataGrid;
        private TableLayoutPanel tableLayoutPanel2;
        private Panel panel1;
        private TableLayoutPanel tableLayoutPanel4;
        private Label companNameIncludeLabel;
        private Label companNameExcludeLabel;
        private Label keyWordLabel;
        private Label mapTypeLabel;
        private TableLayoutPanel tableLayoutPanel5;
        private ComboBox mapTypeInput;
        private Button saveMapKeyBtn;
        private Button resetMapKey;
        private LinkLabel applyKeyBtn;
        private TextBoxEx mapAccessKey;
        private Label collectAreaLabel;
        private TableLayoutPanel tableLayoutPanel6;
        private MultipleComboBoxEx citySelect;
        private ComboBox provinceInput;
        private TableLayoutPanel tableLayoutPanel7;
        private CheckBox isSkipEmptyPhoneCheck;
        private CheckBox isOnlyCollectPhoneCheck;
        private CheckBox isOnlySaveFirstPhoneCheck;
        private TextBoxEx keyWordInput;
        private TextBoxEx companyNameExcludeInput;
        private TextBoxEx companyNameIncludeInput;
        private Panel panel2;
        private TableLayoutPanel tableLayoutPanel3;
        private Button startBtn;
        private Button stopBtn;
        private Button exportBtn;
        private Button generateAppBtn;
        /// <summary>
        /// Columns in cell index order 0 to 12; the click handler finds ID, companyName, address,
        /// lat and lng by name.
        /// </summary>
        private DataGridViewTextBoxColumn no;
        /// <summary>
        /// Hidden; holds the POI Id used for detail links.
        /// </summary>
        private DataGridViewTextBoxColumn ID;
        private DataGridViewTextBoxColumn keyword;
        private DataGridViewTextBoxColumn mapType;
        private DataGridViewTextBoxColumn province;
        private DataGridViewTextBoxColumn city;
        private DataGridViewTextBoxColumn district;
        private DataGridViewTextBoxColumn companyName;
        private DataGridViewTextBoxColumn phone;
        private DataGridViewTextBoxColumn address;
        private DataGridViewTextBoxColumn lat;
        private DataGridViewTextBoxColumn lng;
        /// <summary>
        /// Hidden; holds the HYPERLINK formula text written by the callback.
        /// </summary>
        private DataGridViewTextBoxColumn Path;
        private Button clearBtn;
    }
}
