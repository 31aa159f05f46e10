// Stand-in for the remote services MapPoiExport talks to: its backend (https://api.example/job:
// settings dictionary, reseller, licence server, shared listing store, mini-app batches) and the
// place-search APIs of Gaode (restapi.amap.com), Tencent (apis.map.qq.com) and Baidu
// (api.map.baidu.com). The program reaches it through MAP_API_ROOT=http://127.0.0.1:<port>, so the
// first path segment is the original host. Data: data/dict.json, data/keys.json, data/pois.json.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace MapApiStub
{
    public static class Stub
    {
        static readonly CultureInfo CI = CultureInfo.InvariantCulture;
        static readonly string[] Fields = { "id", "name", "provinceCode", "provinceName", "cityCode", "cityName",
            "districtCode", "districtName", "address", "mapType", "lat", "lng" };
        static HttpListener listener;
        static JArray pois, dicts, proxyers;
        static HashSet<string> keys;
        static List<Tuple<Dictionary<string, string>, string>> mapdata; // stored listing, its keyword
        static Dictionary<string, JArray> batches;

        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8900;
            Start(port);
            Console.WriteLine("MapApiStub listening on http://127.0.0.1:" + port + "/");
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>Loads the data afresh, empties the stores and listens on 127.0.0.1:port.</summary>
        public static void Start(int port)
        {
            Stop();
            string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data");
            Func<string, JObject> load = f => JObject.Parse(File.ReadAllText(Path.Combine(dir, f), Encoding.UTF8));
            var dict = load("dict.json");
            dicts = (JArray)dict["dicts"];
            proxyers = (JArray)dict["proxyers"];
            pois = (JArray)load("pois.json")["pois"];
            keys = new HashSet<string>(load("keys.json")["keys"].Select(k => (string)k));
            foreach (var d in dicts.Where(d => S(d, "name").EndsWith("_MAP_KEY_V2"))) keys.Add(S(d, "value"));
            mapdata = new List<Tuple<Dictionary<string, string>, string>>();
            batches = new Dictionary<string, JArray>();
            var l = new HttpListener();
            l.Prefixes.Add("http://127.0.0.1:" + port + "/");
            l.Start();
            listener = l;
            new Thread(() => Loop(l)) { IsBackground = true }.Start();
        }

        public static void Stop()
        {
            if (listener != null) listener.Close();
            listener = null;
        }

        static void Loop(HttpListener l)
        {
            while (l.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = l.GetContext(); } catch { return; }
                int status = 200;
                object reply;
                try { reply = Handle(ctx.Request, ref status); }
                catch (Exception e) { status = 400; reply = new { code = "400", msg = e.Message }; }
                byte[] bytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(reply));
                try
                {
                    ctx.Response.StatusCode = status;
                    ctx.Response.ContentType = "application/json; charset=utf-8";
                    ctx.Response.ContentLength64 = bytes.Length;
                    ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    ctx.Response.Close();
                }
                catch { }
            }
        }

        static object Handle(HttpListenerRequest req, ref int status)
        {
            string[] raw = req.RawUrl.Split(new[] { '?' }, 2);
            string path = Uri.UnescapeDataString(raw[0]).TrimEnd('/');
            var q = new Dictionary<string, string>();
            foreach (var pair in raw.Length > 1 ? raw[1].Split('&') : new string[0])
            {
                var kv = pair.Split(new[] { '=' }, 2);
                q[Uri.UnescapeDataString(kv[0])] = kv.Length > 1 ? Uri.UnescapeDataString(kv[1]) : "";
            }
            string body = new StreamReader(req.InputStream, Encoding.UTF8).ReadToEnd();
            const string api = "/api.example/job/public/";
            // The licence server: whatever is sent, it refuses.
            if (path == api + "authCode/confirm" || path == api + "authCode/authInfo")
                return new { code = "403", msg = "授权码无效" };
            if (path == api + "dict/list") return DictList(JObject.Parse(body));
            if (path.StartsWith(api + "proxyer/")) return Proxyer(path.Substring(api.Length + 8));
            if (path == api + "mapdata/add") return MapdataAdd(JObject.Parse(body));
            if (path == api + "mapdata/list") return MapdataList(JObject.Parse(body));
            if (path == api + "mapvisual/add") return VisualAdd(JArray.Parse(body));
            var m = Regex.Match(path, "^/restapi.amap.com/v3/place/(text|around|polygon)$");
            if (m.Success) return Gaode(m.Groups[1].Value, q);
            if (path == "/apis.map.qq.com/ws/place/v1/search") return Tencent(q);
            if (path == "/api.map.baidu.com/place/v2/search") return Baidu(q);
            status = 404;
            return new { code = "404", msg = "接口不存在: " + path };
        }

        // ---- backend ----

        static object DictList(JObject b) => new
        {
            code = "200", msg = "ok",
            data = dicts.Where(d => S(d, "dictCode") == S(b, "dictCode") && S(d, "state") == S(b, "state"))
                .Select(d => new { name = S(d, "name"), value = S(d, "value"), remark = S(d, "remark") })
        };

        static object Proxyer(string code)
        {
            var p = proxyers.FirstOrDefault(x => S(x, "code") == code);
            if (p == null) return new { code = "404", msg = "代理商不存在" };
            return new { code = "200", msg = "ok", data = new { name = S(p, "name"), tel = S(p, "tel"),
                custonerServerHref = S(p, "custonerServerHref"), appName = S(p, "appName"), website = S(p, "website") } };
        }

        static object MapdataAdd(JObject b)
        {
            Func<string, JToken> get = f => b.GetValue(f, StringComparison.OrdinalIgnoreCase);
            var row = Fields.ToDictionary(f => f, f => (string)get(f) ?? "");
            var tel = get("tel");
            row["tel"] = tel is JArray ? string.Join(",", tel.Select(t => (string)t)) : (string)tel ?? "";
            mapdata.Add(Tuple.Create(row, (string)get("keyword") ?? ""));
            return new { code = "200", msg = "ok" };
        }

        static object MapdataList(JObject b)
        {
            if (S(b, "token") == "" || S(b, "sign") == "") return new { code = "401", msg = "签名无效" };
            string city = S(b, "cityName"), kw = S(b, "keyword");
            var all = mapdata.Where(r => r.Item1["cityName"] == city && (r.Item1["name"].Contains(kw) || r.Item2 == kw))
                .Select(r => r.Item1).ToList();
            int current = (int?)b["page"]?["current"] ?? 1, size = (int?)b["page"]?["size"] ?? 10;
            return new { code = "200", msg = "ok", data = new { records = Page(all, current - 1, size), total = all.Count } };
        }

        static object VisualAdd(JArray b)
        {
            if (b.Count == 0) return new { code = "400", msg = "数据不能为空" };
            string key = Guid.NewGuid().ToString("N");
            batches[key] = b;
            return new { code = "200", msg = "ok", data = key };
        }

        // ---- place search ----

        static object Gaode(string kind, Dictionary<string, string> q)
        {
            if (!keys.Contains(Q(q, "key"))) return new { status = "0", info = "INVALID_USER_KEY", count = "0" };
            Func<JToken, bool> where;
            if (kind == "text")
            {
                string city = Q(q, "city");
                where = p => InRegion(p, city);
            }
            else if (kind == "around")
            {
                var c = Nums(Q(q, "location"));
                double r = q.ContainsKey("radius") ? double.Parse(q["radius"], CI) : 3000;
                where = p => Dist(c[1], c[0], Lat(p), Lng(p)) <= r;
            }
            else
            {
                var pts = Q(q, "polygon").Split('|').Select(Nums).ToList();
                where = p => Inside(pts, Lng(p), Lat(p));
            }
            var all = Find(Q(q, "keywords"), where);
            var page = Page(all, Int(q, "page", 1) - 1, Int(q, "offset", 20));
            return new
            {
                status = "1", info = "OK", count = (page.Count == 0 ? 0 : all.Count).ToString(),
                pois = page.Select(p => new
                {
                    id = S(p, "id"), name = S(p, "name"), pname = S(p, "province"), pcode = S(p, "adcode").Substring(0, 2) + "0000",
                    cityname = S(p, "city"), citycode = S(p, "citycode"), adname = S(p, "district"), adcode = S(p, "adcode"),
                    location = Lng(p).ToString(CI) + "," + Lat(p).ToString(CI),
                    tel = Tels(p) == "" ? (object)new string[0] : Tels(p),
                    address = S(p, "address") == "" ? (object)new string[0] : S(p, "address")
                })
            };
        }

        static object Tencent(Dictionary<string, string> q)
        {
            if (!keys.Contains(Q(q, "key"))) return new { status = 311, message = "key格式错误" };
            // The number after the region is matched but ignored, so results never spread beyond
            // the named region. The real Tencent service widens the search when that auto-extend
            // value is 1.
            string region = Regex.Match(Q(q, "boundary"), @"^region\((.*?)(,\d+)?\)$").Groups[1].Value;
            if (region == "") return new { status = 310, message = "请求参数信息有误" };
            var all = Find(Q(q, "keyword"), p => InRegion(p, region));
            // page_size is used as sent, with 10 as the default. The real Tencent search allows at
            // most 20 per page, but this stub has no such limit.
            var page = Page(all, Int(q, "page_index", 1) - 1, Int(q, "page_size", 10));
            return new
            {
                status = 0, message = "query ok", count = all.Count,
                data = page.Select(p => new
                {
                    id = S(p, "id"), title = S(p, "name"), address = S(p, "address"), tel = Tels(p),
                    location = new { lat = Lat(p), lng = Lng(p) },
                    ad_info = new { adcode = S(p, "adcode"), province = S(p, "province"), city = S(p, "city"), district = S(p, "district") }
                })
            };
        }

        static object Baidu(Dictionary<string, string> q)
        {
            if (!keys.Contains(Q(q, "ak"))) return new { status = 200, message = "APP不存在，AK有误请检查再重试" };
            Func<JToken, bool> where;
            if (q.ContainsKey("location"))
            {
                var c = Nums(q["location"]);
                double r = q.ContainsKey("radius") ? double.Parse(q["radius"], CI) : 1000;
                where = p => Dist(c[0], c[1], Lat(p), Lng(p)) <= r;
            }
            else
            {
                string region = Q(q, "region");
                if (region == "") return new { status = 2, message = "Parameter Invalid" };
                where = p => InRegion(p, region);
            }
            var all = Find(Q(q, "query"), where);
            // page_num counts from 0 here, as in Baidu's API. page_size, however, has no upper
            // limit here, unlike Baidu's 20.
            var page = Page(all, Int(q, "page_num", 0), Int(q, "page_size", 10));
            return new
            {
                status = 0, message = "ok", result_type = "poi_type", total = all.Count,
                results = page.Select(p => new
                {
                    uid = S(p, "id"), name = S(p, "name"), province = S(p, "province"), city = S(p, "city"),
                    area = S(p, "district"), address = S(p, "address"),
                    location = new { lat = Lat(p), lng = Lng(p) }, telephone = Tels(p)
                })
            };
        }

        // ---- helpers ----

        static string S(JToken t, string name) => (string)t[name] ?? "";
        static string Q(Dictionary<string, string> q, string k) => q.ContainsKey(k) ? q[k] : "";
        static int Int(Dictionary<string, string> q, string k, int def) => q.ContainsKey(k) && int.TryParse(q[k], out int v) ? v : def;
        static double Lat(JToken p) => (double)p["lat"];
        static double Lng(JToken p) => (double)p["lng"];
        static string Tels(JToken p) => string.Join(";", p["tel"].Select(t => (string)t));
        static double[] Nums(string s) => s.Split(',').Select(x => double.Parse(x, CI)).ToArray();
        static List<T> Page<T>(List<T> all, int index, int size) => all.Skip(Math.Max(0, index) * size).Take(size).ToList();

        static List<JToken> Find(string keyword, Func<JToken, bool> where) =>
            pois.Where(p => S(p, "name").Contains(keyword) && where(p)).ToList();

        /// <summary>Region text: the province, city, district, city+district or adcode; empty means anywhere.</summary>
        static bool InRegion(JToken p, string r) => r == "" || r == S(p, "province") || r == S(p, "city")
            || r == S(p, "district") || r == S(p, "city") + S(p, "district") || r == S(p, "adcode");

        /// <summary>Great-circle distance in metres.</summary>
        static double Dist(double lat1, double lng1, double lat2, double lng2)
        {
            double k = Math.PI / 180, a = Math.Pow(Math.Sin((lat2 - lat1) * k / 2), 2)
                + Math.Cos(lat1 * k) * Math.Cos(lat2 * k) * Math.Pow(Math.Sin((lng2 - lng1) * k / 2), 2);
            return 2 * 6371000 * Math.Asin(Math.Sqrt(a));
        }

        /// <summary>Points are lng,lat. Two points: a rectangle's corners; more: a polygon (ray casting).</summary>
        static bool Inside(List<double[]> pts, double x, double y)
        {
            if (pts.Count == 2)
                return x >= Math.Min(pts[0][0], pts[1][0]) && x <= Math.Max(pts[0][0], pts[1][0])
                    && y >= Math.Min(pts[0][1], pts[1][1]) && y <= Math.Max(pts[0][1], pts[1][1]);
            bool inside = false;
            for (int i = 0, j = pts.Count - 1; i < pts.Count; j = i++)
                if ((pts[i][1] > y) != (pts[j][1] > y)
                    && x < (pts[j][0] - pts[i][0]) * (y - pts[i][1]) / (pts[j][1] - pts[i][1]) + pts[i][0])
                    inside = !inside;
            return inside;
        }
    }
}
