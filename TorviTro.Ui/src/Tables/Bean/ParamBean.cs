/*
 * Search condition values as they are serialised to JSON. ParamBean wraps any value tagged Text or
 * Date, and the tag is written as its name rather than a number. DateBean holds the two range ends
 * as strings, and the lowercase field names become the JSON keys unchanged.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace TorviTro.Ui.Tables.Bean
{
    /// <summary>
    /// 搜索条件的值；Date 类型时 value 为 DateBean
    /// </summary>
    public class ParamBean
    {
        public ParamBean(object value)
        {
            this.value = value;
        }

        public object value;

        [JsonConverter(typeof(StringEnumConverter))]
        public ParamTypes type = ParamTypes.Text;
    }

    public enum ParamTypes
    {
        Text,
        Date
    }

    /// <summary>
    /// 时间范围，"yyyy-MM-dd HH:mm:ss"，未选的一端为 null
    /// </summary>
    public class DateBean
    {
        public DateBean(string beginDate, string endDate)
        {
            this.beginDate = beginDate;
            this.endDate = endDate;
        }

        public string beginDate;
        public string endDate;
    }
}
