/*
 * Checks the iFlytek handshake signature by recomputing it independently, and checks getContent on
 * final, interim, started and error messages shaped like the service's JSON.
 */
using s2t_expert.Model;
using s2t_expert.utils;
using System;
using System.Security.Cryptography;
using System.Text;
using Xunit;

namespace s2t_expert.Tests
{
    public class VoiceSearchTests
    {
        [Fact]
        public void HandShakeSignaVerifiesForItsOwnTs()
        {
            string query = IFlyAuthorizationUtil.getHandShakeParams("app1", "key1");
            // Drop the leading ? and split the three parameters; signa contains no raw & because
            // it is escaped.
            string[] parts = query.Substring(1).Split('&');
            Assert.Equal("appid=app1", parts[0]);
            string ts = parts[1].Substring(3);
            Assert.InRange(long.Parse(ts), DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 5, DateTimeOffset.UtcNow.ToUnixTimeSeconds());
            // BitConverter gives uppercase hex with dashes; removing the dashes and lowering the
            // case matches the x2 digits of the code under test.
            string md5 = BitConverter.ToString(MD5.Create().ComputeHash(Encoding.UTF8.GetBytes("app1" + ts))).Replace("-", "").ToLower();
            string signa = Convert.ToBase64String(new HMACSHA1(Encoding.UTF8.GetBytes("key1")).ComputeHash(Encoding.UTF8.GetBytes(md5)));
            Assert.Equal("signa=" + Uri.EscapeDataString(signa), parts[2]);
        }

        private static string message(string action, string code, string data, string desc)
        {
            // data is embedded as a JSON string with its quotes escaped, so getContent must parse
            // it a second time; sid is fixed.
            return "{\"action\":\"" + action + "\",\"code\":\"" + code + "\",\"data\":\"" + data.Replace("\"", "\\\"") + "\",\"desc\":\"" + desc + "\",\"sid\":\"rta0\"}";
        }

        private static string result(string type)
        {
            // Two ws entries with one word each, so the joined result reads 你好世界; fields such as
            // bg, wp and seg_id have no member in Cn and are ignored.
            return "{\"cn\":{\"st\":{\"bg\":\"0\",\"ed\":\"0\",\"type\":\"" + type + "\",\"rt\":[{\"ws\":[{\"cw\":[{\"w\":\"你好\",\"wp\":\"n\"}],\"wb\":1,\"we\":2},"
                + "{\"cw\":[{\"w\":\"世界\",\"wp\":\"n\"}],\"wb\":3,\"we\":4}]}]}},\"seg_id\":0}";
        }

        [Fact]
        public void GetContentReadsEachKindOfMessage()
        {
            Cn finished = IFlyWebSocketContent.getContent(message("result", "0", result("0"), "success"));
            Assert.Equal("0", finished.st.type);
            Assert.Equal("你好世界", finished.result);

            Cn passing = IFlyWebSocketContent.getContent(message("result", "0", result("1"), "success"));
            Assert.Equal("1", passing.st.type);

            // Empty data takes the early return: a bare St whose type is null.
            Cn started = IFlyWebSocketContent.getContent(message("started", "0", "", "success"));
            Assert.Null(started.st.type);
            Assert.Equal("", started.result);

            Exception error = Assert.Throws<Exception>(() => IFlyWebSocketContent.getContent(message("error", "10105", "", "illegal access")));
            Assert.Equal("illegal access", error.Message);
        }
    }
}
