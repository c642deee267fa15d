using Newtonsoft.Json.Linq;

namespace WelleDex.Services.NetClient.Tools
{
    /// <summary>
    /// 读取Json对象的字段
    /// </summary>
    public class JsonContentTools
    {
        private static JsonContentTools _instance;

        public static JsonContentTools Instance => _instance ?? (_instance = new JsonContentTools());

        /// <summary>
        /// The field as text, or null when the object or the field is absent.
        /// </summary>
        public string GetElement(string key, JObject jsonObj)
        {
            var token = jsonObj?[key];
            if (token == null) return null;
            return token is JValue value ? (string)value : token.ToString();
        }

        /// <summary>
        /// The field as an array, or null when it is absent or not an array.
        /// </summary>
        public JArray GetArrayElement(string key, JObject jsonObj)
        {
            return jsonObj?[key] as JArray;
        }
    }
}
