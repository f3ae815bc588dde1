using Newtonsoft.Json;

namespace DrameTro.OQ.Common
{
    public static class JsonHelper
    {
        /// <summary>
        /// Reads an object of type T from JSON text.
        /// </summary>
        public static T Deserialize<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }

        /// <summary>
        /// Writes an object as JSON text.
        /// </summary>
        public static string SerializeObject2String(object obj)
        {
            return JsonConvert.SerializeObject(obj);
        }
    }
}
