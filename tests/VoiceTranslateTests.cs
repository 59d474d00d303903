/*
 * Serves one canned Youdao-style reply from a local HttpListener and fetches it through
 * OperateHttpWeb.GetUrltoHtml, then checks that YouDaoUtil joins the two tgt values. A second test
 * checks that a non-zero errorCode throws.
 */
using s2t_expert.utils;
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Xunit;

namespace s2t_expert.Tests
{
    public class VoiceTranslateTests
    {
        [Fact]
        public async Task TranslationIsFetchedAndJoined()
        {
            // Binding port 0 lets the OS pick a free port, which is released again so HttpListener
            // can take it.
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            string prefix = "http://127.0.0.1:" + ((IPEndPoint)free.LocalEndpoint).Port + "/";
            free.Stop();
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            try
            {
                // Answers the first request on a continuation while the synchronous GET below
                // waits for the reply.
                Task serve = listener.GetContextAsync().ContinueWith(t =>
                {
                    byte[] bytes = Encoding.UTF8.GetBytes("{\"type\":\"ZH_CN2EN\",\"errorCode\":0,\"elapsedTime\":1,\"translateResult\":"
                        + "[[{\"src\":\"你好。\",\"tgt\":\"Hello. \"}],[{\"src\":\"再见\",\"tgt\":\"Goodbye\"}]]}");
                    t.Result.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    t.Result.Response.Close();
                });
                string html = Util.OperateHttpWeb.GetUrltoHtml(prefix + "translate?&doctype=json&type=AUTO&i=你好。再见", "utf-8");
                await serve;
                Assert.Equal("Hello. Goodbye", YouDaoUtil.translateResult(html));
            }
            finally
            {
                listener.Close();
            }
        }

        [Fact]
        public void TranslationErrorThrows()
        {
            // errorCode 50 throws before translateResult, which is absent here, is read.
            Assert.Throws<Exception>(() => YouDaoUtil.translateResult("{\"errorCode\":50}"));
        }
    }
}
