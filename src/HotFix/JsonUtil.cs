/*
 * Thin Newtonsoft.Json wrappers: ToJson serializes any object, and FromJson<T> parses text into T.
 */
using Newtonsoft.Json;

namespace HotFix
{
    public static class JsonUtil
    {
        public static string ToJson(object obj) => JsonConvert.SerializeObject(obj);

        public static T FromJson<T>(string json) => JsonConvert.DeserializeObject<T>(json);
    }
}
