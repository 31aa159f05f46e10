/*
 * Checks, one by one, the rules beneath the jobs: the searches of each map and of the keyless
 * store, paging, drawn-area filters and region building. It also covers settings and own keys,
 * comma splitting, coordinate conversion, property paths, province filtering, phone masking,
 * page-script calls and licence loading. Map searches go through MapOperation.generate, a key set
 * with SetMapKeys, and a Pages callback. Private members are reached by reflection. Static
 * settings, the MAP_API_ROOT variable, the current directory and the licence state are restored in
 * finally blocks, because all tests share them.
 */
using MELRAREN.conponent;
using MELRAREN.util;
using mapPoiExport.bean;
using mapPoiExport.component;
using mapPoiExport.config;
using mapPoiExport.map;
using mapPoiExport.map.bean;
using mapPoiExport.map.search.bean;
using mapPoiExport.strategy;
using mapPoiExport.util;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace MapPoiExport.Tests
{
    /// <summary>
    /// The calls for page scripts, the settings, the keyless and drawn-area searches, and the
    /// rules the jobs rest on.
    /// </summary>
    public class RuleTests
    {
        /// <summary>
        /// Built anew on each read. The geocode 440106 is what 高德地图 puts in the city parameter (see
        /// the region test).
        /// </summary>
        private static Region Tianhe => new Region { Name = "天河区", Geocode = "440106", Merger_name = "中国,广东省,广州市,天河区" };

        private static List<string> Ids(string map, string key, SearchParam param)
        {
            var operation = MapOperation.generate(map);
            operation.SetMapKeys(key);
            var pages = new Pages();
            operation.search(param, pages);
            // Ids are sorted so the checks do not depend on the order a map returns them.
            return pages.All.SelectMany(p => p).Select(p => p.Id).OrderBy(id => id).ToList();
        }

        private static Location At(double lat, double lng) => new Location { Lat = lat, Lng = lng };

        [Fact]
        public void Keyless_search_signs_and_pages_the_listings_uploaded_for_city_and_keyword()
        {
            // 51 listings are one more than the 50 the keyless search pages by, which gives pages
            // of 50, 1 and then the empty page that stops.
            for (var i = 0; i < 51; i++)
            {
                new POIResult { Id = "K" + i, Name = "咖啡" + i, CityName = "测试市", MapType = "高德地图", Keyword = "咖啡", Tel = new List<string> { "a", "b" } }.save();
            }
            var operation = MapOperation.generate("无Key模式");
            Assert.IsType<HisMapOperation>(operation);
            var pages = new Pages();
            operation.search(new SearchParam { City = "测试市", Keyword = "咖啡" }, pages);
            Assert.Equal(new[] { 50, 1, 0 }, pages.All.Select(p => p.Count));
            // Ids come back with "#" and a suffix added after the stored id.
            Assert.StartsWith("K0#", pages.All[0][0].Id);
            // The list of phones survives the round trip unchanged.
            Assert.Equal(new[] { "a", "b" }, pages.All[0][0].Tel);
        }

        [Fact]
        public void Drawn_areas_return_only_the_listings_inside()
        {
            var circle = new DrawingRegion { Type = "circle", Region = new DrawingArea { Location = At(23.1321, 113.327), Radius = 400 } };
            // Only P01 and P05 fall within radius 400 of the centre.
            Assert.Equal(new[] { "P01", "P05" }, Ids("高德地图", "gaode-default-key", new SearchParam { Keyword = "超市", DrawingRegion = circle }));
            var triangle = new DrawingRegion { Type = "polygon", Region = new DrawingArea { Paths = new List<Location> { At(23.14, 113.33), At(23.14, 113.345), At(23.15, 113.33) } } };
            // The rectangle spans the triangle's bounding box. It adds P10, which lies inside the
            // box but outside the triangle.
            Assert.Equal(new[] { "P03", "P16" }, Ids("高德地图", "gaode-default-key", new SearchParam { Keyword = "超市", DrawingRegion = triangle }));
            var rectangle = new DrawingRegion { Type = "rectangle", Region = new DrawingArea { SouthWest = At(23.14, 113.33), NorthEast = At(23.15, 113.345) } };
            Assert.Equal(new[] { "P03", "P10", "P16" }, Ids("高德地图", "gaode-default-key", new SearchParam { Keyword = "超市", DrawingRegion = rectangle }));
            var baidu = new DrawingRegion { Type = "circle", Region = new DrawingArea { Location = At(23.125, 113.269), Radius = 1000 } };
            // 百度地图 is checked with its own key and a circle of radius 1000.
            Assert.Equal(new[] { "P26" }, Ids("百度地图", "baidu-default-key", new SearchParam { Keyword = "超市", DrawingRegion = baidu }));
        }

        [Theory]
        [InlineData("高德地图", "gaode-default-key")]
        [InlineData("腾讯地图", "tengxun-default-key")]
        [InlineData("百度地图", "baidu-default-key")]
        public void Each_map_pages_twenty_at_a_time_from_the_first_page(string map, string key)
        {
            var operation = MapOperation.generate(map);
            operation.SetMapKeys(key);
            var pages = new Pages();
            operation.search(new SearchParam { Keyword = "超市", City = "广州市", District = Tianhe }, pages);
            // 天河区 holds 23 listings: a page of 20, a page of 3, then the empty page that ends
            // paging.
            Assert.Equal(new[] { 20, 3, 0 }, pages.All.Select(p => p.Count));
            // Paging starts at the first page, so P01 comes first.
            Assert.Equal("P01", pages.All[0][0].Id);
        }

        [Theory]
        [InlineData("腾讯地图", "tengxun-default-key", "请求参数信息有误")]
        [InlineData("百度地图", "baidu-default-key", "Parameter Invalid")]
        public void A_request_refused_for_its_parameters_ends_with_the_maps_message_and_keeps_the_key(string map, string key, string message)
        {
            var operation = MapOperation.generate(map);
            operation.SetMapKeys(key);
            // A search without a city is refused, and the map's own message becomes the exception
            // message.
            Assert.Equal(message, Assert.ThrowsAny<Exception>(() => operation.search(new SearchParam { Keyword = "超市" }, new Pages())).Message);
            var pages = new Pages();
            // The same operation and key still work afterwards, so a refusal for bad parameters
            // does not set the key aside.
            operation.search(new SearchParam { Keyword = "超市", City = "广州市", District = Tianhe }, pages);
            Assert.Equal(23, pages.All.Sum(p => p.Count));
        }

        [Fact]
        public void Page_script_calls_publish_open_tell_and_list()
        {
            var handle = Ui.Do(() => new CommonHandle());
            // Takes the listings as a JSON array string and returns a key of 32 lowercase hex
            // digits.
            var key = Ui.Do(() => handle.SaveAppDataByStr("[{\"Name\":\"甲\",\"MapType\":\"高德地图\",\"Lat\":\"23.1\",\"Lng\":\"113.2\",\"Tel\":[\"1\"]}]"));
            Assert.Matches("^[0-9a-f]{32}$", key);
            handle.OpenBrowser("http://page.example/a");
            Ui.WaitBrowsed("http://page.example/a");
            // With these flags the message is shown and then the website is opened.
            Ui.Do(() => handle.ShowMsg("请升级到新版本", "true", "false"));
            Ui.WaitFor("提示信息: 请升级到新版本");
            Ui.WaitBrowsed("http://map.example");
            var dir = Directory.CreateDirectory(Path.Combine(Ui.Home, "cwd")).FullName;
            var before = Environment.CurrentDirectory;
            try
            {
                Environment.CurrentDirectory = dir;
                // An empty current directory gives null instead of an empty string.
                Assert.Null(handle.CurDirFileList());
                File.WriteAllText(Path.Combine(dir, "a.txt"), "");
                File.WriteAllText(Path.Combine(dir, "b.txt"), "");
                // File paths are joined with ';'. Only the names are compared, sorted.
                Assert.Equal(new[] { "a.txt", "b.txt" }, handle.CurDirFileList().Split(';').Select(Path.GetFileName).OrderBy(n => n));
            }
            finally
            {
                // The current directory is process-wide, so it is restored for the other tests.
                Environment.CurrentDirectory = before;
            }
            Assert.Equal(MELRAREN.MainForm.version, handle.Version());
            // The path returned is the first argument as given.
            Assert.Equal("batch", handle.GetAppQRCodePath("batch", "1"));
        }

        [Fact]
        public void Settings_come_from_the_dictionary_and_the_reseller_and_stay_default_when_unreachable()
        {
            // Clearing the private instance field makes Generate build the settings again from the
            // API.
            var instance = typeof(SysSet).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static);
            var root = Environment.GetEnvironmentVariable("MAP_API_ROOT");
            try
            {
                instance.SetValue(null, null);
                var set = SysSet.Generate();
                // Keys, default map, website, phone and version come from the dictionary, and the
                // name from the reseller record.
                Assert.Equal(new object[] { "gaode-default-key", "tengxun-default-key", "baidu-default-key", 0, "http://map.example", "13800000000", "1.0.1", "示例代理商" },
                    new object[] { set.GaodeAccessKey, set.TengxunAccessKey, set.BaiduAccessKey, set.DefaultMap, set.Website, set.Tel, set.NewVersion, set.ProxyInfo.Name });
                instance.SetValue(null, null);
                // With the API unreachable the settings stay at their defaults: the placeholder
                // 高德地图 key, default map 1 and no reseller.
                Environment.SetEnvironmentVariable("MAP_API_ROOT", "http://127.0.0.1:9");
                set = SysSet.Generate();
                Assert.Equal(new object[] { "YOUR_GAODE_MAP_KEY", 1, "http://map.example", null },
                    new object[] { set.GaodeAccessKey, set.DefaultMap, set.Website, set.ProxyInfo });
            }
            finally
            {
                Environment.SetEnvironmentVariable("MAP_API_ROOT", root);
                // Left null so that the next Generate reads the reachable API again.
                instance.SetValue(null, null);
            }
        }

        [Fact]
        public void Split_takes_ascii_and_full_width_commas_and_drops_empty_pieces()
        {
            // "a，b,,c，" splits on both commas. The empty pieces between ",," and after the last
            // "，" are dropped.
            Assert.Equal(new[] { "a", "b", "c" }, StringUtil.ReplaceIllegalSplitToList("a，b,,c，"));
            Assert.Empty(StringUtil.ReplaceIllegalSplitToList(null));
        }

        [Fact]
        public void Own_key_wins_for_its_map_and_any_other_name_takes_baidus()
        {
            var user = new UserSet();
            Assert.Equal("gaode-default-key", user.getMapKey("高德地图"));
            // Any map name not known takes the 百度地图 key.
            Assert.Equal("baidu-default-key", user.getMapKey("其他地图"));
            user.setCustomMapKey("腾讯地图", "mine");
            // An own key for 腾讯地图 leaves 高德地图 on its default, and clearing it brings back 腾讯地图's
            // default.
            Assert.Equal(new[] { "mine", "gaode-default-key" }, new[] { user.getMapKey("腾讯地图"), user.getMapKey("高德地图") });
            user.clearCustomMapKey("腾讯地图");
            Assert.Equal("tengxun-default-key", user.getMapKey("腾讯地图"));
        }

        [Fact]
        public void Baidu_coordinates_turn_into_tencents()
        {
            // Takes longitude then latitude, and returns latitude at [0] and longitude at [1].
            // Both are checked to five decimal places.
            var location = LngLonUtil.map_bd2tx(116.404, 39.915);
            Assert.Equal(39.908657, location[0], 5);
            Assert.Equal(116.397627, location[1], 5);
        }

        [Fact]
        public void Property_paths_walk_objects_rows_and_json_and_give_null_on_failure()
        {
            var o = new { A = new { B = 5 }, N = (object)null };
            Assert.Equal(5, ObjectUtil.GetPropertyValue(o, "A.B"));
            // A missing segment is passed over, so "A.Missing.B" still reaches 5.
            Assert.Equal(5, ObjectUtil.GetPropertyValue(o, "A.Missing.B"));
            // A leading dot gives null, and so does a null value part-way along the path.
            Assert.Null(ObjectUtil.GetPropertyValue(o, ".A"));
            Assert.Null(ObjectUtil.GetPropertyValue(o, "N.B"));
            // JObject properties and DataRow columns are looked up by name. A missing JSON name
            // gives null.
            Assert.Equal("x", ObjectUtil.GetPropertyValue(JObject.Parse("{\"n\":\"x\"}"), "n"));
            Assert.Null(ObjectUtil.GetPropertyValue(JObject.Parse("{\"n\":\"x\"}"), "m"));
            var table = new DataTable();
            table.Columns.Add("c");
            table.Rows.Add("v");
            Assert.Equal("v", ObjectUtil.GetPropertyValue(table.Rows[0], "c"));
        }

        [Fact]
        public void Listings_of_another_province_are_not_collected_but_for_counties_and_special_regions()
        {
            var p = new Panel();
            var param = new SearchParam { ProvinceName = "广东省", City = "广州市", Keyword = "k" };
            var callBack = new CityCollect.SearchCallBackImpl(p.Get<DataGridView>("dataGrid"), p.Get<ComboBox>("mapTypeInput"), param, p.Get<Button>("startBtn"), p.Collect, false);
            Func<string, string, string, POIResult> poi = (id, province, city) => new POIResult { Id = id, Name = id, ProvinceName = province, CityName = city };
            // Only r1, from another province with a city, is dropped. A prefixed province (r3), an
            // empty city (r4) and a null province (r5) are all kept.
            callBack.Run(new List<POIResult> { poi("r1", "湖南省", "长沙市"), poi("r2", "广东省", "广州市"), poi("r3", "中国广东省", "广州市"), poi("r4", "湖南省", ""), poi("r5", null, "广州市") });
            // For the county-level city a listing from 海南省 is kept.
            param.City = "省直辖县级行政区划";
            callBack.Run(new List<POIResult> { poi("r6", "海南省", "琼海市") });
            // For a special region the short name 澳门 matches 澳门特别行政区.
            param.City = "澳门特别行政区";
            param.ProvinceName = "澳门特别行政区";
            callBack.Run(new List<POIResult> { poi("r7", "澳门", "澳门") });
            Assert.Equal(new[] { "r2", "r3", "r4", "r5", "r6", "r7" }, p.Rows().Select(r => r[7]));
            p.Close();
        }

        [Fact]
        public void Hidden_phone_keeps_its_first_five_characters()
        {
            var hide = typeof(CityCollect.SearchCallBackImpl).GetMethod("HideTel", BindingFlags.NonPublic | BindingFlags.Instance);
            var callBack = new CityCollect.SearchCallBackImpl(null, null, null, null, null, false);
            // "13812345678" keeps its first five characters and gets six stars. A five-character
            // number stays as it is, and null gives "".
            Assert.Equal(new[] { "13812******", "12345", "" }, new[] { "13812345678", "12345", null }.Select(t => (string)hide.Invoke(callBack, new object[] { t })));
        }

        [Theory]
        [InlineData("高德地图", "&city=琼海市&", "&city=澳门特别行政区&", "&city=440106&", "&city=广州市&")]
        [InlineData("腾讯地图", "region(琼海市,0)", "region(澳门特别行政区,0)", "region(广州市天河区,0)", "region(广州市,0)")]
        [InlineData("百度地图", "&region=琼海市&", "&region=澳门特别行政区&", "&region=广州市天河区&", "&region=广州市&")]
        public void Region_is_the_county_the_special_region_the_city_and_district_or_the_city(string map, string county, string special, string district, string city)
        {
            // searchByCityPath is private, so it is reached by reflection and called on a fresh
            // operation each time.
            var path = MapOperation.generate(map).GetType().GetMethod("searchByCityPath", BindingFlags.NonPublic | BindingFlags.Instance);
            Func<SearchParam, string> url = param => (string)path.Invoke(MapOperation.generate(map), new object[] { param });
            // The four cases: a county-level city uses the county, a special region uses its own
            // name, a district adds to the city (by geocode for 高德地图), and a city alone is used as
            // is.
            Assert.Contains(county, url(new SearchParam { City = "省直辖县级行政区划", District = new Region { Name = "琼海市", Merger_name = "中国,海南省,省直辖县级行政区划,琼海市" } }));
            Assert.Contains(special, url(new SearchParam { ProvinceName = "澳门特别行政区", City = "澳门特别行政区", District = new Region { Name = "花地玛堂区", Merger_name = "中国,澳门特别行政区,澳门特别行政区,花地玛堂区" } }));
            Assert.Contains(district, url(new SearchParam { City = "广州市", District = Tianhe }));
            Assert.Contains(city, url(new SearchParam { City = "广州市" }));
        }

        [Fact]
        public void Refused_licence_is_no_licence()
        {
            var user = UserSet.Generate();
            // An unknown token, with the cached licence and the load flag cleared, makes isAuth
            // load again.
            user.Token = "token-of-nobody";
            AuthInfo.authInfo = null;
            AuthInfo.loadAuthInfoFlag = false;
            try
            {
                Assert.False(AuthInfo.isAuth());
                // The flag is set after the attempt even though the licence was refused.
                Assert.True(AuthInfo.loadAuthInfoFlag);
            }
            finally
            {
                // Token and flag are cleared so that the other tests start unlicensed and load
                // once more.
                user.Token = null;
                AuthInfo.loadAuthInfoFlag = false;
            }
        }
    }
}
