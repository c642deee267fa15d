/*
 * Keeps one shared base address that starts at a local default and is replaced by SetBaseUrl.
 * GetUrl appends a route and method to whatever address is current.
 */
namespace TorviTro.Ui.Tables.Http
{
    public class HttpUrl
    {
        /// <summary>
        /// 设置访问服务器的url地址
        /// </summary>
        public static void SetBaseUrl(string host, string port)
        {   
            _baseUrl = "http://" + host + ":" + port;
        }

        /// <summary>
        /// 获取访问服务器的url地址
        /// </summary>
        public static string GetBaseUrl()
        {
            return _baseUrl;
        }

        /// <summary>
        /// 传入请求方法和请求路由的参数，获取其完整url
        /// </summary>
        /// <param name="route">请求路由</param>
        /// <param name="method">请求方法</param>
        /// <returns></returns>
        public static string GetUrl(string route,string method)
        {
            string tempUrl = "/" + route + "/" + method;
            // Collapses doubled separators from empty or slash-edged parts, e.g. route "" with
            // method "get" gives "//get", then "/get".
            tempUrl = tempUrl.Replace("//", "/");

            return _baseUrl + tempUrl;
        }
        
        //访问服务器的url地址
        private static string _baseUrl = "http://127.0.0.1:8080";
    }
}
