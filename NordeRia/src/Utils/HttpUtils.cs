/*
 * Wraps one shared HttpClient for two synchronous POST styles: URL-encoded form fields, and a JSON
 * body with an Authorization header. Both block on the async calls with GetAwaiter().GetResult().
 * Both turn any exception into null, so callers check for null rather than catching.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;

namespace NordeRia.Utils
{
    /// <summary>
    /// HTTP 请求
    /// </summary>
    public static class HttpUtils
    {
        /// <summary>
        /// This one static client serves both methods. Its 40-second timeout applies to every
        /// request, and a timeout surfaces as an exception that becomes null.
        /// </summary>
        private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(40) };

        /// <summary>
        /// 以表单方式（UTF-8）提交参数，返回响应内容；失败时返回 null
        /// </summary>
        public static string request(string url, string[] keys, string[] values)
        {
            try
            {
                List<KeyValuePair<string, string>> form = new List<KeyValuePair<string, string>>();
                // The keys drive the loop, and a missing or null value becomes an empty field. For
                // example, keys {a, b} with values {x} send a=x&b=. A null keys array throws and
                // yields null.
                for (int i = 0; i < keys.Length; i++)
                {
                    form.Add(new KeyValuePair<string, string>(keys[i], i < values.Length && values[i] != null ? values[i] : ""));
                }
                using (HttpResponseMessage response = client.PostAsync(url, new FormUrlEncodedContent(form)).GetAwaiter().GetResult())
                {
                    // Any non-2xx status returns null, the same as a network failure, so form
                    // callers cannot tell the two apart.
                    if (!response.IsSuccessStatusCode)
                    {
                        return null;
                    }
                    return response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// 提交 JSON（UTF-8），Authorization 头为 "终端号 签名"；失败时返回 null
        /// </summary>
        public static string httpPost(string url, string json, string terminalSn, string sign)
        {
            try
            {
                using (HttpRequestMessage message = new HttpRequestMessage(HttpMethod.Post, url))
                {
                    message.Content = new StringContent(json, Encoding.UTF8, "application/json");
                    message.Headers.TryAddWithoutValidation("Authorization", terminalSn + " " + sign);
                    using (HttpResponseMessage response = client.SendAsync(message).GetAwaiter().GetResult())
                    {
                        // Unlike request, the body is returned whatever the status code, so error
                        // replies reach the caller as text.
                        return response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                    }
                }
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
