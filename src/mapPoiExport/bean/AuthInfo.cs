/*
 * Decides whether the application is licensed by asking a remote API. confirmAuth posts an auth
 * code and machine code, and on success saves the returned token in the user settings. getAuthInfo
 * later posts that token with a timestamp and signature and caches the returned AuthInfo in a
 * static field under a lock. Once a reply has been parsed, the service is not asked again. isAuth
 * reads that cached result and checks the permanent flag or the expiry. Two private nested classes
 * mirror the JSON envelopes of the two replies.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Web.Script.Serialization;
using mapPoiExport.util;
using mapPoiExport.config;
using mapPoiExport.common;
using System.Windows.Forms;

namespace mapPoiExport.bean
{
    public class AuthInfo
    {
        //授权信息
        public static AuthInfo authInfo;

        //授权到期时间
        private long expireTime;

        //是否永久授权
        private bool isForever;

        /// <summary>
        /// Guards authInfo and loadAuthInfoFlag so concurrent callers make at most one request
        /// between them.
        /// </summary>
        public readonly static object _lockObj = new object();

        /// <summary>
        /// Set after any parsed reply, success or not, so a refused lookup keeps returning null
        /// without a new request unless this is reset.
        /// </summary>
        public static bool loadAuthInfoFlag = false;

        public bool IsForever
        {
            get
            {
                return isForever;
            }

            set
            {
                isForever = value;
            }
        }

        public long ExpireTime
        {
            get
            {
                return expireTime;
            }

            set
            {
                expireTime = value;
            }
        }

        /// <summary>
        /// 人工确认授权码有效性
        /// </summary>
        /// <param name="authcode"></param>
        /// <param name="machineCode"></param>
        /// <returns></returns>
        public static bool confirmAuth(string authcode, string machineCode)
        {
            Dictionary<string, string> paramsMap = new Dictionary<string, string>();
            paramsMap.Add("authCode", authcode);
            paramsMap.Add("machineCode", machineCode);

            JsonSerializer jsonsl = new JsonSerializer();
            System.IO.StringWriter strw = new System.IO.StringWriter();
            jsonsl.Serialize(new JsonTextWriter(strw), paramsMap);

            //访问云端确认授权码
            HttpHelper http = new HttpHelper();
            string result = http.HTTPJsonPost(SysSet.API_BASE_URL + "/public/authCode/confirm", strw.GetStringBuilder().ToString());
            JavaScriptSerializer Jss = new JavaScriptSerializer();
            ConfirmAuthResult obj = Jss.Deserialize<ConfirmAuthResult>(result);

            // On code "200" the Data field is the token, which is persisted so getAuthInfo can
            // read it on later calls.
            if (obj.Code.Equals("200"))
            {
                UserSet us = UserSet.Generate();
                us.Token = obj.Data;
                us.save();
                return true;
            }

            return false;
        }

        public static AuthInfo getAuthInfo()
        {

            lock (_lockObj)
            {
                UserSet us = UserSet.Generate();

                String token = us.Token;

                // An empty token means no code has been confirmed, so no request is made and the
                // caller is treated as unlicensed.
                if (string.IsNullOrEmpty(token))
                {
                    return null;
                }

                // This cache check comes after the token check, so clearing the token makes the
                // result null even when an AuthInfo is already cached.
                if (authInfo != null || loadAuthInfoFlag == true)
                {
                    return authInfo;
                }

                // Unix time in milliseconds; it is signed together with the token, with an empty
                // first argument, to build the sign field.
                String timestamp = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds().ToString();

                Dictionary<string, string> paramsMap = new Dictionary<string, string>();
                paramsMap.Add("token", token);
                paramsMap.Add("timestamp", timestamp);
                paramsMap.Add("sign", Updater.util.CoreLib.getApisigne("", token, timestamp));

                JsonSerializer jsonsl = new JsonSerializer();
                System.IO.StringWriter strw = new System.IO.StringWriter();
                jsonsl.Serialize(new JsonTextWriter(strw), paramsMap);

                //访问云端获取授权信息
                HttpHelper http = new HttpHelper();
                string result = http.HTTPJsonPost(SysSet.API_BASE_URL + "/public/authCode/authInfo", strw.GetStringBuilder().ToString());
                // An empty reply counts as a network failure. The throw happens before the flag is
                // set, so the next call tries the request again.
                if (string.IsNullOrEmpty(result))
                {
                    throw new BusException("网络异常请检查是否有网!");
                }

                JavaScriptSerializer Jss = new JavaScriptSerializer();
                AuthInfoResult obj = Jss.Deserialize<AuthInfoResult>(result);

                if (obj.Code.Equals("200"))
                {
                    authInfo = obj.Data;
                }
                // Marks the lookup as done even when the code is not "200", which stops further
                // requests.
                loadAuthInfoFlag = true;
            }

            return authInfo;
        }

        public static bool isAuth()
        {
            AuthInfo authInfo = getAuthInfo();

            if (authInfo != null)
            {
                if (authInfo.IsForever == true)
                {
                    return true;
                }
                else
                {
                    // Licensed while the current time is not past ExpireTime; with now 1000 and
                    // ExpireTime 1000 the difference is 0, which passes, while now 1001 gives 1
                    // and fails.
                    if (TimeHelp.ConvertDateTimeToInt(DateTime.Now) - authInfo.ExpireTime <= 0)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Envelope of the confirm reply, where Data carries the token string.
        /// </summary>
        private class ConfirmAuthResult
        {
            private string code;
            private string msg;
            private string data;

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

            public string Data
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
        /// Envelope of the authInfo reply, where Data is deserialized straight into an AuthInfo
        /// through its IsForever and ExpireTime properties.
        /// </summary>
        private class AuthInfoResult
        {
            private string code;
            private string msg;
            private AuthInfo data;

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

            public AuthInfo Data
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
    }
}
