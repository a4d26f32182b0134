// Stand-in: a small replacement for the third-party HttpHelper that userLogin calls, which no
// package serves. Only the members that mdf_md5 uses; the requests are real, through HttpWebRequest.
using System.IO;
using System.Net;
using System.Text;

namespace mdf_md5
{
    enum ResultType
    {
        String
    }

    class HttpItem
    {
        public string URL, Method, UserAgent, Accept, Referer, Postdata, ContentType, Cookie;
        public bool Allowautoredirect;
        public ResultType ResultType;
        public WebHeaderCollection Header;
    }

    class HttpResult
    {
        public string Html, Cookie;
    }

    class HttpHelper
    {
        /// <summary>
        /// Sends the item's request; the body comes back in Html, also for an error status.
        /// </summary>
        public HttpResult GetHtml(HttpItem item)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(item.URL);
            if (item.Header != null)
            {
                request.Headers.Add(item.Header);
            }
            request.Method = item.Method;
            request.UserAgent = item.UserAgent;
            request.Accept = item.Accept;
            request.Referer = item.Referer;
            request.AllowAutoRedirect = item.Allowautoredirect;
            request.ContentType = item.ContentType;
            if (item.Cookie != null)
            {
                request.Headers[HttpRequestHeader.Cookie] = item.Cookie;
            }
            if (item.Postdata != null)
            {
                byte[] body = Encoding.UTF8.GetBytes(item.Postdata);
                request.ContentLength = body.Length;
                using (Stream stream = request.GetRequestStream())
                {
                    stream.Write(body, 0, body.Length);
                }
            }
            HttpWebResponse response;
            try
            {
                response = (HttpWebResponse)request.GetResponse();
            }
            catch (WebException e) when (e.Response != null)
            {
                response = (HttpWebResponse)e.Response;
            }
            using (response)
            using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                return new HttpResult { Html = reader.ReadToEnd(), Cookie = response.Headers[HttpResponseHeader.SetCookie] };
            }
        }
    }
}
