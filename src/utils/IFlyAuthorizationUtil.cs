/*
 * Builds the signed query string for the iFlytek handshake, taking a fresh timestamp on every
 * call.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace s2t_expert.utils
{
    public class IFlyAuthorizationUtil
    {
        /// <summary>
        /// 握手参数：?appid=APPID&amp;ts=TS&amp;signa=SIGNA，signa = Base64(HmacSHA1(MD5(appid + ts), secretKey))
        /// </summary>
        public static string getHandShakeParams(string appId, string secretKey)
        {
            // UTC Unix seconds; the same ts text feeds both the signature and the query.
            string ts = DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString();
            StringBuilder md5 = new StringBuilder();
            using (MD5 md5Hash = MD5.Create())
            {
                foreach (byte b in md5Hash.ComputeHash(Encoding.UTF8.GetBytes(appId + ts)))
                {
                    // Lowercase hex, 32 characters in all; the HMAC signs this text, not the 16
                    // raw digest bytes.
                    md5.Append(b.ToString("x2"));
                }
            }
            string signa;
            using (HMACSHA1 hmac = new HMACSHA1(Encoding.UTF8.GetBytes(secretKey)))
            {
                signa = Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(md5.ToString())));
            }
            // Base64 can contain +, / and =, which would break the query if left unescaped.
            return "?appid=" + appId + "&ts=" + ts + "&signa=" + Uri.EscapeDataString(signa);
        }
    }
}
