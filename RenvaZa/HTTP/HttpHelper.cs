/*
 * Static helpers send one HTTP request each (DELETE, GET, POST or PUT) with a JSON content type
 * and return the whole response body as a string. Each builds an HttpWebRequest, gives it a
 * one-second timeout, reads the response through a StreamReader, and disposes both. Any exception,
 * including the WebException that GetResponse throws for an error status, is logged through
 * LogHelper to Config.MyLog_Path and becomes a null return, so callers test for null rather than
 * catch.
 */
using System;
using System.Net;
using System.Text;
using System.IO;
using RenvaZa.Log;

namespace RenvaZa.HTTP
{
    /// <summary>
    /// HTTP工具类
    /// </summary>
    public class HttpHelper
    {

        /// <summary>
        /// delete
        /// </summary>
        public static string HttpDelete(string url)
        {
            try
            {
                // WebRequest.Create throws on a malformed or unsupported URL; the catch below
                // turns that into null as well.
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                request.Method = "DELETE";
                request.ContentType = "application/json";
                request.KeepAlive = true;
                // Timeout is in milliseconds, so a server that has not answered within one second
                // makes this method log and return null.
                request.Timeout = 1000;
                // Disposing the response returns its connection to the pool.
                using (var response = request.GetResponse())
                using (var myStreamReader = new StreamReader(response.GetResponseStream()))
                {
                    // StreamReader decodes as UTF-8 unless a byte-order mark says otherwise; the
                    // response's charset header is not consulted.
                    var stringBuilder = new StringBuilder();
                    stringBuilder.Append(myStreamReader.ReadToEnd());
                    return stringBuilder.ToString();
                }
            }
            catch (Exception ex)
            {
                LogHelper.WirteLog(Config.MyLog_Path, "HttpHelper-HttpDelete方法失败，出错信息：" + ex.Message);
                // A successful empty body yields an empty string, so null alone means failure;
                // only ex.Message is logged, not the stack trace.
                return null;
            }
        }

        /// <summary>
        /// get
        /// </summary>
        public static string HttpGet(string url)
        {
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                // Setup matches HttpDelete apart from the method name.
                request.Method = "GET";
                request.ContentType = "application/json";
                request.KeepAlive = true;
                request.Timeout = 1000;
                // Disposing the response returns its connection to the pool.
                using (var response = request.GetResponse())
                using (var myStreamReader = new StreamReader(response.GetResponseStream()))
                {
                    var stringBuilder = new StringBuilder();
                    stringBuilder.Append(myStreamReader.ReadToEnd());

                    return stringBuilder.ToString();
                }
            }
            catch (Exception ex)
            {
                // Failures are logged under this method's name so the log shows which helper
                // failed.
                LogHelper.WirteLog(Config.MyLog_Path, "HttpHelper-HttpGet方法失败，出错信息：" + ex.Message);
                return null;
            }
        }

        /// <summary>
        /// post json string
        /// </summary>
        public static string HttpPostJson(string newurl, string sparam)
        {
            try
            {
                // The body is encoded first so ContentLength counts bytes, not characters:
                // {"a":"é"} is 9 characters but 10 UTF-8 bytes. A null sparam throws here and the
                // method returns null.
                byte[] bs = UTF8Encoding.UTF8.GetBytes(sparam);
                var request = (HttpWebRequest)WebRequest.Create(newurl);

                request.Method = "POST";
                request.ContentType = "application/json";
                request.ContentLength = bs.Length;

                // ContentLength has to be set before GetRequestStream is called; the stream is
                // closed after the write so the body is complete before GetResponse.
                using (var reqStream = request.GetRequestStream())
                {
                    reqStream.Write(bs, 0, bs.Length);
                }
                request.KeepAlive = true;
                request.Timeout = 1000;
                // Disposing the response returns its connection to the pool.
                using (var response = request.GetResponse())
                using (var myStreamReader = new StreamReader(response.GetResponseStream()))
                {
                    var stringBuilder = new StringBuilder();
                    stringBuilder.Append(myStreamReader.ReadToEnd());
                    return stringBuilder.ToString();
                }
            }
            catch (Exception ex)
            {
                LogHelper.WirteLog(Config.MyLog_Path, "HttpHelper-HttpPostJson方法失败，出错信息：" + ex.Message);
                return null;
            }
        }

        /// <summary>
        /// PUT
        /// </summary>
        public static string HttpPutJson(string url, string jsonData)
        {
            try
            {
                // Follows HttpPostJson step for step except for the PUT method; Encoding.UTF8 here
                // is the same encoder as UTF8Encoding.UTF8 there.
                byte[] bs = Encoding.UTF8.GetBytes(jsonData);

                var request = (HttpWebRequest)WebRequest.Create(url);

                request.Method = "PUT";
                request.ContentType = "application/json";
                request.ContentLength = bs.Length;

                using (var reqStream = request.GetRequestStream())
                {
                    reqStream.Write(bs, 0, bs.Length);
                }
                request.KeepAlive = true;
                request.Timeout = 1000;
                // Disposing the response returns its connection to the pool.
                using (var response = request.GetResponse())
                using (var myStreamReader = new StreamReader(response.GetResponseStream()))
                {
                    var stringBuilder = new StringBuilder();
                    stringBuilder.Append(myStreamReader.ReadToEnd());

                    return stringBuilder.ToString();
                }
            }
            catch (Exception ex)
            {
                // Like the other helpers, a failed PUT is reported only by the null return and the
                // log entry.
                LogHelper.WirteLog(Config.MyLog_Path, "HttpHelper-HttpPutJson方法失败，出错信息：" + ex.Message);
                return null;
            }
        }
    }
}
