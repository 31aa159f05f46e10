/*
 * Keeps the user's own map keys and a token, loaded once from a JSON config through ConfigManager
 * and cached in a static field. getMapKey returns the custom key for a map type when one is set,
 * and otherwise the system default from SysSet. setCustomMapKey and clearCustomMapKey change the
 * value in memory only, until save writes it out and replaces the cache. Any map type other than
 * the two matched names, including null, is handled by the Baidu branch.
 */
using System;
using System.Web.Script.Serialization;
using MELRAREN.util;

namespace mapPoiExport.config
{
    /// <summary>
    /// 用户设置
    /// </summary>
    public class UserSet
    {
        /// <summary>
        /// Shared cache returned by Generate; save replaces it with the saved instance.
        /// </summary>
        [NonSerialized] private static UserSet userSet;

        /// <summary>
        /// An empty string means no custom key, and isCustomKey treats null the same way.
        /// </summary>
        private string myTengxunAccessKey = "";

        private string myGaodeAccessKey = "";

        private string myBaiduAccessKey = "";

        private string token;

        public string MyTengxunAccessKey
        {
            get
            {
                return myTengxunAccessKey;
            }

            set
            {
                myTengxunAccessKey = value;
            }
        }

        public string MyGaodeAccessKey
        {
            get
            {
                return myGaodeAccessKey;
            }

            set
            {
                myGaodeAccessKey = value;
            }
        }

        public string MyBaiduAccessKey
        {
            get
            {
                return myBaiduAccessKey;
            }

            set
            {
                myBaiduAccessKey = value;
            }
        }

        public string Token
        {
            get
            {
                return token;
            }

            set
            {
                token = value;
            }
        }

        public static UserSet Generate()
        {
            if (userSet != null)
            {
                return userSet;
            }

            var manager = new ConfigManager("melraren", "config.json");
            // Whatever Load returns is cached; if it is null, the next Generate call loads again.
            userSet = manager.Load<UserSet>();
            return userSet;
        }

        public void save()
        {
            var manager = new ConfigManager("melraren", "config.json");
            manager.Save<UserSet>(this);
            // The instance is saved first and cached second, so a Save that throws leaves the
            // previous cache in place.
            userSet = this;
        }


        public string getDefaultMapKey(string mapType)
        {
            // May trigger the one-time network load in SysSet.Generate on first use.
            var sysSet = SysSet.Generate();
            if ("高德地图".Equals(mapType))
            {
                return sysSet.GaodeAccessKey;
            }
            else if ("腾讯地图".Equals(mapType))
            {
                return sysSet.TengxunAccessKey;
            }
            else
            {
                return sysSet.BaiduAccessKey;
            }
        }

        public string getMapKey(string mapType)
        {
            // For the map type that matches the GaodeAccessKey branch, with myGaodeAccessKey
            // empty, the result is SysSet's GaodeAccessKey.
            if ("高德地图".Equals(mapType))
            {
                if (isCustomKey(mapType))
                {
                    return myGaodeAccessKey;
                }
                else
                {
                    return getDefaultMapKey(mapType);
                }
            }
            else if ("腾讯地图".Equals(mapType))
            {
                if (isCustomKey(mapType))
                {
                    return myTengxunAccessKey;
                }
                else
                {
                    return getDefaultMapKey(mapType);
                }

            }
            else
            {
                if (isCustomKey(mapType))
                {
                    return myBaiduAccessKey;
                }
                else
                {
                    return getDefaultMapKey(mapType);
                }
            }
        }

        /// <summary>
        /// Stores the key in memory only; passing null or an empty string has the same effect as
        /// clearCustomMapKey.
        /// </summary>
        public void setCustomMapKey(string mapType, string mapKey)
        {
            if ("高德地图".Equals(mapType))
            {
                myGaodeAccessKey = mapKey;
            }
            else if ("腾讯地图".Equals(mapType))
            {
                myTengxunAccessKey = mapKey;
            }
            else
            {
                myBaiduAccessKey = mapKey;
            }
        }

        public void clearCustomMapKey(string mapType)
        {
            if ("高德地图".Equals(mapType))
            {
                myGaodeAccessKey = "";
            }
            else if ("腾讯地图".Equals(mapType))
            {
                myTengxunAccessKey = "";
            }
            else
            {
                myBaiduAccessKey = "";
            }
        }

        
        
        /// <summary>
        /// A custom key counts as set whenever it is non-empty, so a key of only whitespace still
        /// counts.
        /// </summary>
        public bool isCustomKey(string mapType)
        {
            if ("高德地图".Equals(mapType))
            {
                return !string.IsNullOrEmpty(myGaodeAccessKey);
            }
            else if ("腾讯地图".Equals(mapType))
            {
                return !string.IsNullOrEmpty(myTengxunAccessKey);
            }
            else
            {
                return !string.IsNullOrEmpty(myBaiduAccessKey);
            }
        }

    }
}
