/*
 * Joins the translated text from a Youdao JSON reply. translateResult holds sentence groups, each
 * an array of src/tgt pairs, and every tgt is appended in order with no separator.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Text;

namespace s2t_expert.utils
{
    public class YouDaoUtil
    {
        /// <summary>
        /// 有道翻译的结果：所有句子的 tgt 连起来；errorCode 不为 0 时抛出
        /// </summary>
        public static string translateResult(string json)
        {
            JObject jo = JObject.Parse(json);
            if ((int)jo["errorCode"] != 0)
            {
                throw new Exception("有道翻译出错，errorCode：" + jo["errorCode"]);
            }
            StringBuilder sb = new StringBuilder();
            foreach (JToken sentence in jo["translateResult"])
            {
                foreach (JToken item in sentence)
                {
                    // Example: "Hello. " and "Goodbye" give "Hello. Goodbye", the space coming
                    // from the first tgt.
                    sb.Append((string)item["tgt"]);
                }
            }
            return sb.ToString();
        }
    }
}
