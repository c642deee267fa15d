/*
 * Converts an object to another type by serializing it to JSON text and deserializing that text as
 * T, for example turning a JObject into a typed bean.
 */
using Newtonsoft.Json;

namespace TorviTroCommon.Common.Utils
{
    /// <summary>
    /// Json工具
    /// </summary>
    public static class JsonUtil
    {
        /// <summary>
        /// 把对象(如反序列化得到的JObject/JArray)经Json转换为T类型
        /// </summary>
        public static T ConvertDataByObject<T>(object data)
        {
            return JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(data));
        }
    }
}
