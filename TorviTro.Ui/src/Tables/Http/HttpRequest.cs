/*
 * Posts a dictionary as a JSON body, synchronously, through one shared HttpClient and deserialises
 * the reply into T. Any failure, whether a network error, a non-success status or JSON that does
 * not fit T, is logged with the URL and returned as null. Callers must treat null as failure.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using Newtonsoft.Json;
using TorviTroCommon.Common.Log;

namespace TorviTro.Ui.Tables.Http
{
    public class HttpRequest
    {
        private static readonly HttpClient Client = new HttpClient();

        /// <summary>
        /// 以 JSON 提交参数并把应答解析为 T；请求失败时返回 null
        /// </summary>
        public static T PostRequest<T>(string url, Dictionary<string, object> param, string token) where T : class
        {
            try
            {
                var request = new HttpRequestMessage(HttpMethod.Post, url)
                {
                    Content = new StringContent(JsonConvert.SerializeObject(param), Encoding.UTF8, "application/json")
                };
                if (!string.IsNullOrEmpty(token))
                {
                    request.Headers.Add("token", token);
                }

                // Send blocks the calling thread until the response arrives, and the response is
                // disposed after it is read.
                using (HttpResponseMessage response = Client.Send(request))
                {
                    response.EnsureSuccessStatusCode();
                    using (var reader = new StreamReader(response.Content.ReadAsStream(), Encoding.UTF8))
                    {
                        return JsonConvert.DeserializeObject<T>(reader.ReadToEnd());
                    }
                }
            }
            catch (Exception e)
            {
                Logger.LogError("PostRequest", url + " : " + e.Message);
                return null;
            }
        }
    }
}
