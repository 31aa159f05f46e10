/*
 * Serializes any object to a JSON string with Newtonsoft.Json's default settings.
 */
using Newtonsoft.Json;

namespace MELRAREN.util
{
    public class Serialization
    {
        public static string ObjectToJSON(object obj)
        {
            return JsonConvert.SerializeObject(obj);
        }
    }
}
