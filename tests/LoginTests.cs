/*
 * Tests the sign-in path and the network helpers against an HttpListener on a loopback port. Serve
 * answers one request on a background task and hands back the request body, so a test can check
 * what logRes posted and feed it a chosen status, JSON body and cookie. ToolUtil.adres1 is pointed
 * at the listener before logRes runs.
 */
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Xunit;

namespace mdf_md5.Tests
{
    public class LoginTests
    {
        private static int FreePort()
        {
            // Port 0 lets the system pick a free port, and the listener is stopped at once so that
            // HttpListener can bind it.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        // Answers one request with the status, body and cookie given; gives back the request body.
        private static Task<string> Serve(HttpListener listener, int status, string answer, string cookie)
        {
            return Task.Run(() =>
            {
                // GetContext blocks until a request arrives, so each Serve call answers a single
                // request.
                HttpListenerContext context = listener.GetContext();
                string body = new StreamReader(context.Request.InputStream).ReadToEnd();
                // Status and cookie are set before the body is written, because writing sends the
                // headers.
                context.Response.StatusCode = status;
                if (cookie != null)
                {
                    context.Response.Headers.Add("Set-Cookie", cookie);
                }
                byte[] data = Encoding.UTF8.GetBytes(answer);
                context.Response.OutputStream.Write(data, 0, data.Length);
                context.Response.Close();
                return body;
            });
        }

        [Fact]
        public void LogResSendsTheUserKeepsTheCookieAndHandsOnTheAnswer()
        {
            string prefix = "http://127.0.0.1:" + FreePort() + "/";
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            Task<string> request = Serve(listener, 200, "{\"success\": true}", "session=abc");
            ToolUtil.adres1 = prefix + "login";
            List<JObject> answers = new List<JObject>();
            ProcessHelper helper = new ProcessHelper();
            helper.userInfo = new Dictionary<string, string> { { "userName", "alice" }, { "userPass", "secret" } };
            helper.logionShow += resp => answers.Add(resp);
            helper.logRes();
            // The bounded wait turns a request that never arrives into a failure after ten seconds
            // instead of a hang.
            Assert.True(request.Wait(10000), "no request reached adres1");
            string body = request.Result;
            Assert.Contains("\"alice\"", body);
            Assert.Contains("\"secret\"", body);
            Assert.Contains("\"" + ProcessHelper.getmac() + "\"", body);
            // Only the start is checked, so the stored cookie may carry more after "session=abc".
            Assert.StartsWith("session=abc", ToolUtil.cookie);
            Assert.Equal("alice", ToolUtil.loginId);
            Assert.True((bool)answers[0]["success"]);

            listener.Stop();
            // With the listener stopped no answer can be read, so the second entry handed to
            // logionShow is null.
            helper.logRes();
            Assert.Null(answers[1]);
        }

        [Fact]
        public void GetmacGivesSixHexPairs()
        {
            // Expects six upper-case hex pairs joined by hyphens, such as 00-1A-2B-3C-4D-5E.
            Assert.Matches("^([0-9A-F]{2}-){5}[0-9A-F]{2}$", ProcessHelper.getmac());
        }

        [Fact]
        public void CheckPageUrlIsTrueOnlyForAnAnsweringPage()
        {
            int port = FreePort();
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Serve(listener, 200, "page", null);
            // The address has no scheme here, and a 200 answer still counts as true.
            Assert.True(ProcessHelper.CheckPageUrl("127.0.0.1:" + port + "/page"));
            Serve(listener, 404, "missing", null);
            Assert.False(ProcessHelper.CheckPageUrl("http://127.0.0.1:" + port + "/missing"));
            listener.Stop();
        }
    }
}
