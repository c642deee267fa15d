/*
 * Static helpers that turn a loosely typed parameter into a typed value. The list and PageBean
 * forms go through JsonUtil and give null for null input. The int and bool forms parse the
 * parameter's text.
 */
using System.Collections.Generic;
using TorviTro.Ui.Tables.Bean;
using TorviTroCommon.Common.Utils;

namespace TorviTro.Ui.Tables.Http
{
    public class HttpTools
    {
        /// <summary>
        /// 把传入的参数转为List&lt;Map&lt;string,object&gt;&gt;类型的数据
        /// </summary>
        public static List<Dictionary<string, object>>? GetListMap(object? param)
        {
            return param == null ? null : JsonUtil.ConvertDataByObject<List<Dictionary<string, object>>>(param);
        }

        /// <summary>
        /// 把传入的参数转为PageBean类型的数据
        /// </summary>
        public static PageBean? GetPageBean(object? param)
        {
            return param == null ? null : JsonUtil.ConvertDataByObject<PageBean>(param);
        }

        /// <summary>
        /// 把传入的参数转为int类型的数据
        /// </summary>
        public static int GetInt(object param)
        {
            // A null text from ToString becomes an empty string, which int.Parse rejects like any
            // non-integer text; "12" gives 12.
            return int.Parse(param.ToString() ?? string.Empty);
        }

        /// <summary>
        /// 把传入的参数转为bool类型的数据
        /// </summary>
        public static bool GetBool(object param)
        {
            // bool.Parse accepts "true" or "false" in any letter case and throws on other text.
            return bool.Parse(param.ToString() ?? string.Empty);
        }

        /// <summary>
        /// 把传入的参数转为string类型的数据
        /// </summary>
        public static string GetString(object param)
        {
            return param.ToString();
        }
    }
}
