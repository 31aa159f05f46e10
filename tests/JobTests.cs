/*
 * Drives the collect panel from end to end. Each test opens a window, chooses a map, province,
 * cities and keywords, clicks its buttons, and then checks the grid rows, the saved settings and
 * the texts that follow. The tests that need a filled grid share one lazily built window, so they
 * depend on each other only through that grid. The assembly attribute turns off parallel runs
 * because the tests also share the config file, the MAP_API_ROOT variable and the static SysSet
 * settings. Pages and Keyless read back what the keyless search holds once a collection has
 * uploaded its listings.
 */
using MELRAREN.conponent;
using MELRAREN.util;
using mapPoiExport.bean;
using mapPoiExport.config;
using mapPoiExport.map;
using mapPoiExport.map.search.bean;
using mapPoiExport.util;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Updater.util;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MapPoiExport.Tests
{
    /// <summary>
    /// The jobs of the collect panel, each driven through the main window.
    /// </summary>
    public class JobTests
    {
        /// <summary>
        /// The closing text of a collection that kept three rows. Every full run of 餐厅 in 广州市 ends
        /// with it.
        /// </summary>
        private const string Done3 = "提示信息: 采集结束共【3】条数据!";

        /// <summary>
        /// One window that collected 餐厅 in 广州市 on 高德地图, for the jobs that start from a
        /// filled grid.
        /// </summary>
        private static readonly Lazy<Panel> collected = new Lazy<Panel>(() =>
        {
            // Lazy runs this body once, on first use, so only the first test that reads collected
            // pays for the collection. The window is never closed, and every later reader sees the
            // same three rows.
            var p = new Panel();
            p.Run("高德地图", "广东省", "广州市", "餐厅");
            return p;
        });

        [Fact]
        public void Start_opens_the_panel_in_trial_with_the_dictionary_map_and_the_provinces()
        {
            var p = new Panel();
            // The window opens on 高德地图. The province list starts with its placeholder entry,
            // followed by the provinces in the order given.
            Assert.Equal("高德地图", Ui.Do(() => p.Get<ComboBox>("mapTypeInput").SelectedItem));
            Assert.Equal(new[] { "--选择省份--", "广东省", "北京市", "海南省", "澳门特别行政区" },
                Ui.Do(() => p.Get<ComboBox>("provinceInput").Items.Cast<string>().ToArray()));
            // A new window starts without a licence, so every job below runs in trial.
            Assert.False(p.Get<bool>("isAuth"));
            p.Close();
        }

        [Fact]
        public void Choosing_a_province_lists_its_cities_and_checking_two_fills_the_box()
        {
            var p = new Panel();
            p.Choose("provinceInput", "广东省");
            // The city list is the only CheckedListBox on the collect control, which is why Single
            // can find it.
            var list = Ui.Do(() => Ui.All(p.Collect).OfType<CheckedListBox>().Single());
            Assert.Equal(new[] { "广州市", "深圳市", "中山市", "东莞市" }, Ui.Do(() => list.Items.Cast<string>().ToArray()));
            // Checking items 0 and 3 joins their names with an ASCII comma in list order, giving
            // "广州市,东莞市".
            Ui.Do(() => { list.SetItemChecked(0, true); list.SetItemChecked(3, true); });
            Assert.Equal("广州市,东莞市", Ui.Do(() => p.Get<Control>("citySelect").Text));
            p.Close();
        }

        [Fact]
        public void Own_map_key_is_checked_saved_shown_for_its_map_and_reset()
        {
            var p = new Panel();
            Func<string> shown = () => Ui.Do(() => p.Get<Control>("mapAccessKey").Text);
            // Builds a new ConfigManager on each call, so each check reads the settings again
            // instead of keeping one copy.
            Func<string> saved = () => new ConfigManager("melraren", "config.json").Load<UserSet>().MyGaodeAccessKey;
            p.Choose("mapTypeInput", "高德地图");
            // A blank key is refused first, then the placeholder hint text. Neither of them
            // reaches the config file.
            p.Set("mapAccessKey", " ");
            p.Click("saveMapKeyBtn");
            Ui.WaitFor("地图授权KEY不能为空!");
            p.Set("mapAccessKey", "默认地图KEY使用用户较多,建议更换为自己的KEY");
            p.Click("saveMapKeyBtn");
            Ui.WaitFor("请输入申请的KEY!");
            p.Set("mapAccessKey", "my-gaode-key");
            p.Click("saveMapKeyBtn");
            Assert.Equal("my-gaode-key", saved());
            // The own key belongs to 高德地图 only: 百度地图 shows an empty box, and switching back shows
            // the key again.
            p.Choose("mapTypeInput", "百度地图");
            Assert.Equal("", shown());
            p.Choose("mapTypeInput", "高德地图");
            Assert.Equal("my-gaode-key", shown());
            // Reset empties both the box and the saved value.
            p.Click("resetMapKey");
            Assert.Equal("", shown());
            Assert.Equal("", saved());
            p.Close();
        }

        [Fact]
        public void Apply_key_link_asks_then_opens_the_key_site_or_the_dictionary_doc()
        {
            var p = new Panel();
            p.Choose("mapTypeInput", "腾讯地图");
            p.Raise("applyKeyBtn_LinkClicked", null);
            // With no KeyApplyDoc set, the link asks for confirmation and then opens the key site
            // of the chosen map, 腾讯地图 here.
            Ui.WaitFor("【腾讯地图】免费申请地图KEY: 点击【确认】打开网页");
            Ui.WaitBrowsed("https://lbs.qq.com/");
            SysSet.Generate().KeyApplyDoc = "key.html";
            try
            {
                p.Raise("applyKeyBtn_LinkClicked", null);
                Ui.WaitBrowsed("http://map.example/key.html");
            }
            finally
            {
                // SysSet.Generate hands out one shared settings object, so the empty value is
                // restored for the tests that follow.
                SysSet.Generate().KeyApplyDoc = "";
            }
            p.Close();
        }

        [Theory]
        [InlineData("高德地图")]
        [InlineData("腾讯地图")]
        [InlineData("百度地图")]
        public void Collect_searches_each_district_skips_duplicates_and_uploads_each_listing(string map)
        {
            var p = new Panel();
            Assert.Equal(Done3, p.Run(map, "广东省", "广州市", "餐厅"));
            var rows = p.Rows();
            // The three listings arrive in this order across the districts searched.
            Assert.Equal(new[] { "北京路老字号餐厅", "江南西茶餐厅", "天河粤菜餐厅" }, rows.Select(r => r[7]));
            // Column layout: index, id, keyword, map, province, city, district, name, masked phone
            // and address. Latitude, longitude and the detail formula follow.
            Assert.Equal(new[] { "1", "P27", "餐厅", map, "广东省", "广州市", "越秀区", "北京路老字号餐厅", "020-8******", "北京路300号" },
                rows[0].Take(10));
            Assert.StartsWith("23.1", rows[0][10]);
            Assert.StartsWith("113.2", rows[0][11]);
            Assert.StartsWith("=HYPERLINK(\"http", rows[0][12]);
            // A second identical run still reports three and leaves three rows, so listings
            // already in the grid are not added again.
            Assert.Equal(Done3, p.Run(map, "广东省", "广州市", "餐厅"));
            Assert.Equal(3, p.Rows().Length);
            // The keyless search reads back what the run uploaded. Superset lets the shared store
            // hold more than these three names.
            var stored = Keyless("广州市", "餐厅").Where(r => r.MapType == map).Select(r => r.Name);
            Assert.Superset(new HashSet<string>(new[] { "北京路老字号餐厅", "江南西茶餐厅", "天河粤菜餐厅" }), new HashSet<string>(stored));
            var root = Environment.GetEnvironmentVariable("MAP_API_ROOT");
            // Pointing the API root at a local port where nothing answers makes the next start
            // fail. The refusal text must still reach the user.
            Environment.SetEnvironmentVariable("MAP_API_ROOT", "http://127.0.0.1:9");
            try
            {
                p.Click("startBtn");
                Ui.WaitFor("Connection refused");
            }
            finally
            {
                // Restored in finally so that later tests reach the API again.
                Environment.SetEnvironmentVariable("MAP_API_ROOT", root);
            }
            p.Close();
        }

        [Fact]
        public void Collect_filters_names_and_phones()
        {
            var p = new Panel();
            // The include list mixes ASCII and full-width commas. A name is kept only if it
            // contains one of the pieces.
            p.Set("companyNameIncludeInput", "天河,越秀，江南,琶洲");
            // 老字号 in the exclude list drops 北京路老字号餐厅 even though it matches the include list.
            p.Set("companyNameExcludeInput", "老字号，琶洲");
            p.Check("isSkipEmptyPhoneCheck", true);
            p.Check("isOnlySaveFirstPhoneCheck", true);
            p.Run("高德地图", "广东省", "广州市", "餐厅,酒店");
            Assert.Equal(new[] { "江南西茶餐厅 13988******", "天河粤菜餐厅 020-3******", "天河商务酒店 13622******" },
                p.Rows().Select(r => r[7] + " " + r[8]));
            // Clear empties the grid before the filters are reset, so the second run starts from
            // nothing.
            p.Click("clearBtn");
            p.Set("companyNameIncludeInput", "");
            p.Set("companyNameExcludeInput", "");
            p.Check("isSkipEmptyPhoneCheck", false);
            p.Check("isOnlySaveFirstPhoneCheck", false);
            // With only this option on, 天河粤菜餐厅 (whose first number above was a 020 line) is gone,
            // and the two 13-prefixed numbers stay.
            p.Check("isOnlyCollectPhoneCheck", true);
            p.Run("高德地图", "广东省", "广州市", "餐厅,酒店");
            Assert.Equal(new[] { "江南西茶餐厅 13988******", "天河商务酒店 13622******" }, p.Rows().Select(r => r[7] + " " + r[8]));
            p.Close();
        }

        [Fact]
        public void Collect_warns_and_searches_nothing_without_city_or_keyword_or_past_three()
        {
            var p = new Panel();
            // Each row holds the cities, the keywords and the warning expected. Four cities or
            // four keywords (full-width commas included) are one past the limit of three.
            var checks = new[]
            {
                new[] { "", "餐厅", "请选择需要采集的城市!" },
                new[] { "广州市", " ", "搜索关键字不能为空!" },
                new[] { "广州市,深圳市，中山市,东莞市", "餐厅", "每次最多搜索3个城市!" },
                new[] { "广州市", "餐厅,酒店,超市，饭店", "每次最多搜索3个关键字!" },
            };
            foreach (var c in checks)
            {
                p.Fill("高德地图", "广东省", c[0], c[1]);
                p.Click("startBtn");
                Ui.WaitFor(c[2]);
            }
            // Gives a wrongly started collection time to add rows before the checks below.
            System.Threading.Thread.Sleep(1000);
            Assert.Empty(p.Rows());
            Assert.DoesNotContain(Ui.Said, s => s.Contains("采集结束"));
            p.Close();
        }

        [Fact]
        public void Rejected_own_key_is_set_aside_and_no_key_left_ends_collection()
        {
            var p = new Panel();
            try
            {
                p.Choose("mapTypeInput", "腾讯地图");
                // Two own keys, comma-separated. The map refuses "bad", so the search goes on with
                // my-tengxun-key and still collects three.
                p.Set("mapAccessKey", "bad,my-tengxun-key");
                p.Click("saveMapKeyBtn");
                Assert.Equal(Done3, p.Run("腾讯地图", "广东省", "广州市", "餐厅"));
                p.Click("clearBtn");
                // With "bad" alone no key is left, so the run ends at zero with the quota message.
                p.Set("mapAccessKey", "bad");
                p.Click("saveMapKeyBtn");
                Assert.Equal("提示信息: 采集结束共【0】条数据!", p.Run("腾讯地图", "广东省", "广州市", "餐厅"));
                Ui.WaitFor("内置或自己的key当日额度已用完，请更换地图或切换至无Key模式");
            }
            finally
            {
                // The own key is reset even on failure, so that the other tests search with the
                // default key.
                p.Click("resetMapKey");
                p.Close();
            }
        }

        [Fact]
        public void Trial_masks_phones_and_stops_past_twenty_rows()
        {
            var p = new Panel();
            // The trial run reports 22 rows and then announces its own end.
            Assert.Equal("提示信息: 采集结束共【22】条数据!", p.Run("高德地图", "广东省", "广州市", "超市"));
            Ui.WaitFor("试用采集结束");
            var rows = p.Rows();
            Assert.Equal("越秀超市 020-8******", rows[0][7] + " " + rows[0][8]);
            // A phone is either empty or its first five characters followed by six stars, for
            // example "020-8******".
            Assert.All(rows, r => Assert.Matches("^(|.{5}\\*{6})$", r[8]));
            p.Close();
        }

        [Fact]
        public void Stop_ends_after_the_current_page_and_clear_lets_the_same_listings_come_again()
        {
            var p = new Panel();
            p.Fill("高德地图", "广东省", "广州市", "餐厅");
            p.Click("startBtn");
            // Polls every 50 ms for up to 30 s until the first row appears, then stops.
            for (var end = DateTime.Now.AddSeconds(30); p.Rows().Length == 0 && DateTime.Now < end;) System.Threading.Thread.Sleep(50);
            p.Click("stopBtn");
            // The page in progress finishes, which leaves exactly one row.
            Assert.Equal("提示信息: 采集结束共【1】条数据!", Ui.WaitFor("采集结束共"));
            // After Clear, the same listings count as new again, so a full run brings back all
            // three.
            p.Click("clearBtn");
            Assert.Empty(p.Rows());
            Assert.Equal(Done3, p.Run("高德地图", "广东省", "广州市", "餐厅"));
            p.Close();
        }

        [Fact]
        public void Clicking_a_name_opens_its_map_detail()
        {
            var p = collected.Value;
            // Row -1 is the header and opens nothing. Row 1 is the second listing, whose map
            // detail is for P30.
            p.Raise("dataGrid_CellContentClick", new DataGridViewCellEventArgs(7, -1));
            p.Raise("dataGrid_CellContentClick", new DataGridViewCellEventArgs(7, 1));
            Ui.WaitBrowsed("https://uri.amap.com/marker?poiid=P30");
        }

        [Fact]
        public void Export_and_mini_program_warn_on_empty_grid_and_lead_unlicensed_to_the_licence_dialog()
        {
            var p = new Panel();
            // On an empty grid both buttons warn before any licence check.
            p.Click("exportBtn");
            Ui.WaitFor("集采信息为空不能导出!");
            p.Click("generateAppBtn");
            Ui.WaitFor("集采信息为空不能生成小程序!");
            p.Close();
            var c = collected.Value;
            // Emptied under its lock so that the count below covers only the two clicks that
            // follow.
            lock (Ui.Said) Ui.Said.Clear();
            c.Click("exportBtn");
            Ui.WaitFor("未授权不能导出!是否立即授权?");
            c.Click("generateAppBtn");
            Ui.WaitFor("未授权不能生成小程序!是否立即授权?");
            // Each unlicensed click leads to one licence dialog, and each dialog shows the machine
            // code.
            Assert.Equal(2, Ui.Said.Count(s => s.StartsWith("软件授权: 机器码：")));
        }

        [Fact]
        public void Excel_export_writes_header_rows_and_the_detail_formula()
        {
            var grid = collected.Value.Get<DataGridView>("dataGrid");
            Ui.SavePath = Path.Combine(Ui.Home, "out.xlsx");
            Ui.Do(() => ExcelUtil.Export("x", grid));
            Ui.WaitFor("out.xlsx 保存成功");
            using (var file = File.OpenRead(Ui.SavePath))
            {
                var sheet = new XSSFWorkbook(file).GetSheetAt(0);
                // LastRowNum is zero-based: 3 means the header plus three listings.
                Assert.Equal(3, sheet.LastRowNum);
                Assert.Equal(new[] { "序号", "ID", "关键字", "地图", "省份", "城市", "区县", "名称", "联系方式", "地址", "纬度", "经度", "详情" },
                    sheet.GetRow(0).Cells.Select(c => c.StringCellValue));
                Assert.Equal("北京路老字号餐厅", sheet.GetRow(1).GetCell(7).StringCellValue);
                // The grid text "=HYPERLINK(...)" becomes a real formula, stored without its
                // leading "=".
                Assert.Equal(CellType.Formula, sheet.GetRow(1).GetCell(12).CellType);
                Assert.Equal("HYPERLINK(\"https://uri.amap.com/marker?poiid=P27\")", sheet.GetRow(1).GetCell(12).CellFormula);
            }
        }

        [Fact]
        public void Contacts_export_writes_gbk_vcards_with_name_phone_and_address()
        {
            var grid = collected.Value.Get<DataGridView>("dataGrid");
            var dir = Path.Combine(Ui.Home, "c:contacts");
            Directory.CreateDirectory(dir);
            Ui.SavePath = Path.Combine(dir, "out.vcf");
            Ui.Do(() => VCFUtil.Export("x", grid));
            Ui.WaitFor("out.vcf.vcf 保存成功");
            // Code page 936 is GBK. Carriage returns are removed so the expected text can use "\n"
            // alone.
            var text = Encoding.GetEncoding(936).GetString(File.ReadAllBytes(Ui.SavePath)).Replace("\r", "");
            // Splitting on BEGIN:VCARD gives one more piece than there are cards: 4 pieces for 3
            // cards.
            Assert.Equal(3, text.Split(new[] { "BEGIN:VCARD" }, StringSplitOptions.None).Length - 1);
            Assert.StartsWith("BEGIN:VCARD\nVERSION:2.1\nN;CHARSET=gb2312:;北京路老字号餐厅;;;\nFN;CHARSET=gb2312:北京路老字号餐厅\nTEL;CELL:020-8******", text);
            // The address joins city, district and street into one field.
            Assert.Contains("ADR;WORK;CHARSET=gb2312:;;广州市越秀区北京路300号;;;;", text);
        }

        [Fact]
        public void Mini_program_posts_the_listings_and_shows_the_batch_code()
        {
            var p = new Panel();
            var list = new List<POIResult>
            {
                new POIResult { Name = "甲", MapType = "百度地图", Lat = "23.135", Lng = "113.33", Tel = new List<string> { "1", "2" } },
                new POIResult { Name = "乙", MapType = "高德地图", Lat = "23.1", Lng = "113.2" },
            };
            // SaveAppData returns the key under which the batch was posted.
            var key = Ui.Do(() => p.Collect.SaveAppData(list));
            // Reads the private static batches of MapApiStub.Stub by reflection, so that the
            // posted JSON can be checked directly.
            var batch = ((Dictionary<string, JArray>)typeof(MapApiStub.Stub).GetField("batches", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null))[key];
            // The 百度地图 point is converted: 23.135 / 113.33 lands in the narrow ranges below. The
            // 高德地图 point keeps "23.1" as it was.
            Assert.InRange((double)batch[0]["lat"], 23.128, 23.13);
            Assert.InRange((double)batch[0]["lng"], 113.322, 113.325);
            // A list of phones is posted as one comma-joined string.
            Assert.Equal("1,2", (string)batch[0]["tel"]);
            Assert.Equal("23.1", (string)batch[1]["lat"]);
            // QrCode.Complate fills in the picture and a label carrying the batch key.
            var qr = Ui.Do(() => { var q = new QrCode(); q.Show(); q.Complate(key); return q; });
            Assert.NotNull(Ui.Do(() => Ui.All(qr).OfType<PictureBox>().Single().Image));
            Assert.Contains(key, Ui.Do(() => Ui.All(qr).OfType<Label>().Select(l => l.Text)));
            // An empty list gives null and a warning, and so do 2001 listings, one past the limit
            // of 2000.
            Assert.Null(Ui.Do(() => p.Collect.SaveAppData(new List<POIResult>())));
            Ui.WaitFor("生成小程序的数据不能为空!");
            Assert.Null(Ui.Do(() => p.Collect.SaveAppData(Enumerable.Repeat(list[1], 2001).ToList())));
            Ui.WaitFor("小程序数据量不能大于2000条");
            Ui.Do(() => qr.Close());
            p.Close();
        }

        [Fact]
        public void Licence_dialog_shows_the_machine_code_and_the_refused_code_leaves_trial()
        {
            var form = Ui.Do(() => { var f = new AuthForm(); f.Show(); return f; });
            // The licence dialog shows the same code that CoreLib.getMachineCode returns.
            Assert.Equal(CoreLib.getMachineCode(), Ui.Do(() => Ui.Field<TextBox>(form, "machineCodeInput").Text));
            Ui.Do(() => Ui.Field<Button>(form, "confirmBtn").PerformClick());
            Ui.WaitFor("授权码不能为空!");
            // A made-up code is refused. It leaves no token and no licence behind.
            Ui.Do(() => Ui.Field<TextBox>(form, "authCodeInput").Text = "ABCD-1234");
            Ui.Do(() => Ui.Field<Button>(form, "confirmBtn").PerformClick());
            Ui.WaitFor("授权码无效!");
            Assert.Null(UserSet.Generate().Token);
            Assert.False(AuthInfo.isAuth());
            Ui.Do(() => form.Close());
        }

        /// <summary>
        /// The listings of the shared store, through the keyless search.
        /// </summary>
        internal static List<POIResult> Keyless(string city, string keyword)
        {
            // Searches the 无Key模式 operation and flattens every page it hands on into one list.
            var pages = new Pages();
            MapOperation.generate("无Key模式").search(new SearchParam { City = city, Keyword = keyword }, pages);
            return pages.All.SelectMany(x => x).ToList();
        }
    }

    /// <summary>
    /// Records the pages a search hands on, and asks for the next while one is not empty.
    /// </summary>
    public class Pages : SearchCallBack
    {
        /// <summary>
        /// Holds one list per page in the order received, including the empty page that ends the
        /// search.
        /// </summary>
        public readonly List<List<POIResult>> All = new List<List<POIResult>>();

        public bool Run(List<POIResult> list)
        {
            All.Add(list);
            // True asks for the next page, and an empty page ends paging.
            return list.Count > 0;
        }
    }
}
