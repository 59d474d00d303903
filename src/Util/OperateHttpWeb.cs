/*
 * Sends a GET to the URL and returns the whole body decoded with the named encoding; an HTTP error
 * status surfaces as a WebException from GetResponse.
 */
using System.IO;
using System.Net;
using System.Text;

namespace s2t_expert.Util
{
    public class OperateHttpWeb
    {
        /// <summary>
        /// GET 请求，返回按 encoding 解码的内容
        /// </summary>
        public static string GetUrltoHtml(string url, string encoding)
        {
            WebRequest request = WebRequest.Create(url);
            using (WebResponse response = request.GetResponse())
            using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.GetEncoding(encoding)))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
