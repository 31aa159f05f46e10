/*
 * Reads a named value from a DataRow, DataRowView, JObject or any other object, returning null
 * instead of throwing on any failure. GetPropertyValue chooses the access path by runtime type and
 * falls back to reflection in GetPropertyValueFromObject, which also follows dotted paths.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Data;
using System.Reflection;

namespace mapPoiExport.component
{
    public class ObjectUtil
    {
        /// <summary>
        ///     根据属性名称获取属性值
        /// </summary>
        /// <param name="obj">对象</param>
        /// <param name="propertyName">属性名</param>
        /// <returns>属性值</returns>
        public static object GetPropertyValue(object obj, string propertyName)
        {
            object r = null;
            try
            {
                // The first matching type wins; for rows and JSON objects a dotted name is used
                // literally as a column or key, not as a path.
                if ((obj as DataRow) != null)
                {
                    r = (obj as DataRow)[propertyName];
                }
                else if ((obj as DataRowView) != null)
                {
                    r = (obj as DataRowView)[propertyName];
                }
                else if ((obj as JObject) != null)
                {
                    // A missing key or a non-scalar value ends in an exception here, which the
                    // catch below turns into a null result.
                    r = (obj as JObject).Value<JValue>(propertyName).Value;
                }
                else
                {
                    r = GetPropertyValueFromObject(obj, propertyName);
                }
            }
            catch (Exception)
            {
                //不算错误
            }


            return r;
        }

        /// <summary>
        ///     根据属性名称获取属性值
        /// </summary>
        /// <param name="obj">对象</param>
        /// <param name="propertyName">属性名</param>
        /// <returns>属性值</returns>
        private static object GetPropertyValueFromObject(object obj, string propertyName)
        {
            object r = null;
            // Only a dot after the first character selects path mode, so a name such as ".x" is
            // looked up whole.
            if (propertyName.IndexOf(".") > 0)
            {
                var properties = propertyName.Split('.');
                object oo = obj;
                for (var i = 0; i < properties.Length; i++)
                {
                    PropertyInfo p = oo.GetType().GetProperty(
                        properties[i],
                        BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
                    // A segment with no matching property is skipped and the walk continues on the
                    // same object: for "Foo.Name" with no Foo, the result is obj.Name. A null
                    // value partway through makes the next GetType throw, and the caller turns
                    // that into null.
                    if (p != null)
                    {
                        oo = p.GetValue(oo, null);
                    }
                }
                r = oo;
            }
            else
            {
                PropertyInfo p = obj.GetType().GetProperty(
                    propertyName,
                    BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
                if (p != null)
                {
                    r = p.GetValue(obj, null);
                }
            }


            return r;
        }
    }
}
