/*
 * Thin static wrappers over Newtonsoft.Json with its default settings: objects to indented or
 * single-line JSON, and JSON back to a given type.
 */
using Newtonsoft.Json;

namespace Utilities
{
    public class JSonConverter
    {
        public static string ConvertObjectToJSon(object obj)
        {
            return JsonConvert.SerializeObject(obj, Formatting.Indented);
        }

        public static string ConvertObjectToJSonMinimized(object obj)
        {
            return JsonConvert.SerializeObject(obj, Formatting.None);
        }

        public static T ConvertJSonToObject<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }
    }
}
