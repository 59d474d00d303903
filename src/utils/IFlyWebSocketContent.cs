/*
 * Turns one iFlytek WebSocket message into a Cn. The outer JSON is checked first. Its data field,
 * itself a JSON string, is then parsed a second time, and every word is concatenated in order.
 */
using Newtonsoft.Json.Linq;
using s2t_expert.Model;
using System;
using System.Text;

namespace s2t_expert.utils
{
    public class IFlyWebSocketContent
    {
        /// <summary>
        /// 解析讯飞返回的消息，result 为所有词连起来的文字；code 不为 0 时抛出 desc
        /// </summary>
        public static Cn getContent(string message)
        {
            JObject jo = JObject.Parse(message);
            // A missing code also fails this check and throws.
            if (!"0".Equals((string)jo["code"]))
            {
                throw new Exception((string)jo["desc"]);
            }
            string data = (string)jo["data"];
            if (string.IsNullOrEmpty(data))
            {
                // Messages without data, such as started, give an empty result and a St whose type
                // is null.
                return new Cn { st = new St(), result = "" };
            }
            Cn cn = JObject.Parse(data)["cn"].ToObject<Cn>();
            StringBuilder sb = new StringBuilder();
            foreach (Rt rt in cn.st.rt)
            {
                foreach (Ws ws in rt.ws)
                {
                    foreach (Cw cw in ws.cw)
                    {
                        sb.Append(cw.w);
                    }
                }
            }
            cn.result = sb.ToString();
            return cn;
        }
    }
}
