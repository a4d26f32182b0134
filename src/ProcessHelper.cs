using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;

namespace mdf_md5
{
    class ProcessHelper
    {
        public Dictionary<string, string> userInfo;
        private static string FFmpegPath = "nordenia.exe";

        /// <summary>
        /// 执行ffmpeg命令
        /// </summary>
        /// <param name="args"></param>
        /// <param name="standardOutput"></param>
        /// <param name="standardError"></param>
        public static void Process(string args, out string standardOutput, out string standardError)
        {
            // Two minutes, in milliseconds, passed to the executor as its limit.
            int timeOut = 2 * 60 * 1000;//两分钟
            using (ProcessExecutor executor = new ProcessExecutor(FFmpegPath, args, timeOut))
            {
                executor.Execute(out standardOutput, out standardError);
            }
        }


        /// <summary>
        /// 执行ffmpeg命令
        /// </summary>
        /// <param name="strCmd1"></param>
        public static void Process(string strCmd1)
        {
            System.Diagnostics.Process p = new System.Diagnostics.Process();

            try
            {
                // 设置要启动的应用程序
                p.StartInfo.FileName = FFmpegPath;

                // A leading space separates the arguments from the executable name.
                p.StartInfo.Arguments = " " + strCmd1.Trim();
                // 是否使用操作系统shell启动
                p.StartInfo.UseShellExecute = false;

                //Process returns no output if FFmpeg writes to it's error stream,
                //so we need to capture it instead.
                p.StartInfo.RedirectStandardError = true;

                p.StartInfo.CreateNoWindow = true;

                p.Start();
                // Standard error is read asynchronously so a full pipe cannot stall the converter
                // before WaitForExit returns.
                p.BeginErrorReadLine();
                p.WaitForExit();
                p.Close(); p.Dispose();
            }
            catch (Exception e)
            {
                throw;
            }

        }

        /// <summary>
        /// 获取视频相关信息
        /// </summary>
        /// <param name="type"></param>
        /// <param name="url"></param>
        /// <returns></returns>
        public static VideoEntity GetVideoInfo(string type, string url)
        {
            VideoEntity entity = new VideoEntity();
            String path = "";
            if ("1".Equals(type))
            {
                // File name uses the time to the second, so -y lets a later grab overwrite an
                // older frame of the same name.
                path = Path.Combine("temporarypic", DateTime.Now.ToString("HHmmss") + ".jpg");
                // Seeks to one second in and writes a single frame; the folder must already exist
                // for the converter to write it.
                Process(" -y -ss 00:00:00 -i \"" + url + "\" -ss 00:00:01 -frames:v 1 " + path);
            }
            else if ("2".Equals(type))
            {
                path = url;
            }
            // Both images are disposed once the size is read, so the file is not left locked.
            Image RetImage = System.Drawing.Image.FromFile(path);
            var img = new Bitmap(RetImage);
            var size = new Size(img.Width, img.Height);
            img.Dispose(); RetImage.Dispose();
            entity.Width = size.Width;
            entity.Height = size.Height;
            return entity;
        }

        /// <summary>
        /// 获取视频时长
        /// </summary>
        /// <param name="sourceFile"></param>
        /// <returns></returns>
        public static String GetVideoDuration(string sourceFile)
        {
            string duration = "";

            System.Diagnostics.Process p = new System.Diagnostics.Process();
            p.StartInfo.FileName = FFmpegPath;
            p.StartInfo.Arguments = " -i \"" + sourceFile + "\"";
            p.StartInfo.RedirectStandardOutput = true;
            p.StartInfo.UseShellExecute = false;
            p.StartInfo.CreateNoWindow = true;
            p.StartInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
            p.StartInfo.RedirectStandardError = true;

            p.Start();
            StreamReader reader = p.StandardError;//截取输出流  
            // The converter prints stream details to standard error; after a one second wait
            // ReadToEnd still blocks until the stream closes, so the whole report is read.
            p.WaitForExit(1000);//等待1秒，单位是毫秒  
            string line = reader.ReadToEnd();//读取输出流
            p.Dispose();
            try
            {
                // Reads the hh:mm:ss after "Duration: ", so "Duration: 01:02:03.45" yields
                // "01:02:03"; fractional seconds are dropped. Without the marker, or for
                // "Duration: N/A", the result stays empty.
                duration = Regex.Match(line, @"Duration: (\d\d:\d\d:\d\d)").Groups[1].Value;
            }
            catch (Exception e)
            {
            }
            return duration;
        }

        /// <summary>
        /// 获取视频帧速
        /// </summary>
        /// <param name="sourceFile"></param>
        /// <returns></returns>
        public static String GetVdioFps(string sourceFile)
        {
            string fps = "";

            System.Diagnostics.Process p = new System.Diagnostics.Process();
            p.StartInfo.FileName = FFmpegPath;
            p.StartInfo.Arguments = " -i \"" + sourceFile + "\"";
            p.StartInfo.RedirectStandardOutput = true;
            p.StartInfo.UseShellExecute = false;
            p.StartInfo.CreateNoWindow = true;
            p.StartInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
            p.StartInfo.RedirectStandardError = true;

            p.Start();
            StreamReader reader = p.StandardError;//截取输出流  
            p.WaitForExit(1000);//等待1秒，单位是毫秒  
            string line = reader.ReadToEnd();//读取输出流
            p.Dispose();
            try
            {
                // Takes the six characters before " fps," plus the separator and keeps what follows
                // the last comma; for "kb/s, 25 fps," that is " 25 ", for "119.88 fps," all of it.
                // A value like "29.97" is rounded to "30".
                fps = line.Substring(line.IndexOf(" fps,") - "000.00".Length, "000.00 ".Length);
                fps = fps.Substring(fps.LastIndexOf(',') + 1);
                fps = Math.Round(Double.Parse(fps), 0) + "";
            }
            catch (Exception e)
            {
            }
            return fps;
        }


        /// <summary>
        /// 登录验证
        /// </summary>
        public static HttpResult userLogin(string url, string param, WebHeaderCollection header = null, string cookie = null)
        {
            HttpHelper hper = new HttpHelper();
            HttpItem item = new HttpItem()
            {
                URL = url,
                Method = "POST",
                UserAgent = "Mozilla/5.0 (Windows NT 6.3; WOW64; rv:40.0) Gecko/20100101 Firefox/40.0",
                Accept = "*/*",
                Referer = url,
                Allowautoredirect = false,
                Postdata = param,
                ResultType = ResultType.String
            };
            // Forces TLS 1.2 for every later request made through ServicePointManager in this
            // process, not only this one.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            item.ContentType = "application/json";
            if (cookie != null)
            {
                item.Cookie = cookie;
            }
            if (header != null)
            {
                item.Header = header;
            }

            return hper.GetHtml(item);
        }

        /// <summary>
        /// 获取mac地址
        /// </summary>
        /// <returns></returns>
        public static string getmac()
        {
            try
            {
                System.Net.NetworkInformation.NetworkInterface[] adapters = System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces();
                foreach (System.Net.NetworkInformation.NetworkInterface adapter in adapters)
                {
                    // Returns the address of the first adapter enumerated that is not the loopback,
                    // whatever its state; the fallback value is returned only when there is no such
                    // adapter or enumeration throws.
                    if (adapter.NetworkInterfaceType == System.Net.NetworkInformation.NetworkInterfaceType.Loopback)
                    {
                        continue;
                    }
                    return BitConverter.ToString(adapter.GetPhysicalAddress().GetAddressBytes());
                }
            }
            catch (Exception e)
            {
            }
            return "00-00-00-00-00-00";
        }

        /// <summary>
        /// 校验url
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        public static bool CheckPageUrl(string url)
        {
            bool suc = false;
            try
            {
                // Any address already containing "http" anywhere is left unchanged; otherwise a
                // plain http scheme is prefixed.
                if (url.IndexOf("http").Equals(-1))
                {
                    url = "http://" + url;
                }

                HttpWebRequest req = (HttpWebRequest)HttpWebRequest.Create(url);
                req.UserAgent = "Mozilla/5.0 (Windows NT 6.1; WOW64; Trident/7.0; rv:11.0) like Gecko";
                req.Method = "GET";
                // GetResponse throws for error status codes, which the catch turns into false;
                // only 200 counts as reachable.
                HttpWebResponse res = (HttpWebResponse)req.GetResponse();
                if (res.StatusCode == HttpStatusCode.OK)
                {
                    suc = true;
                }
                res.Close();
            }
            catch
            {
                suc = false;
            }
            return suc;
        }

        UserLogVliDate logionShowHandlers;
        public event UserLogVliDate logionShow
        {
            add
            {
                // Lock-free subscription: retry the combine until no other thread has replaced the
                // delegate between the read and the compare-exchange.
                UserLogVliDate ce1 = this.logionShowHandlers, ce2;
                do
                {
                    ce2 = ce1;
                    UserLogVliDate value2 = (UserLogVliDate)Delegate.Combine(ce2, value);
                    ce1 = System.Threading.Interlocked.CompareExchange<UserLogVliDate>(ref this.logionShowHandlers, value2, ce2);
                } while (ce1 != ce2);
            }
            remove
            {
                UserLogVliDate ce1 = this.logionShowHandlers, ce2;
                do
                {
                    ce2 = ce1;
                    UserLogVliDate value2 = (UserLogVliDate)Delegate.Remove(ce2, value);
                    ce1 = System.Threading.Interlocked.CompareExchange<UserLogVliDate>(ref this.logionShowHandlers, value2, ce2);
                } while (ce1 != ce2);
            }
        }


        /// <summary>
        /// 登录校验
        /// </summary>
        public void logRes()
        {
            // The user name and password are written as JSON strings, so a quote or backslash in
            // them is escaped.
            string param = "{loginId: " + Newtonsoft.Json.JsonConvert.ToString(this.userInfo["userName"]) + ", password: " + Newtonsoft.Json.JsonConvert.ToString(this.userInfo["userPass"]) + ", macadress: \"" + getmac() + "\", fromurl: \"\"}";
            JObject resp = null;
            try
            {
                HttpResult result = userLogin(ToolUtil.adres1, param);
                ToolUtil.cookie = result.Cookie;
                ToolUtil.loginId = this.userInfo["userName"];
                resp = (JObject)Newtonsoft.Json.JsonConvert.DeserializeObject(result.Html);

            }
            catch (Exception e)
            {


            }
            // Raised even when the login request or parsing failed, in which case handlers receive
            // null; with no subscribers this call throws.
            this.logionShowHandlers(resp);
        }

        /// <summary>
        /// 写文件
        /// </summary>
        /// <param name="fileName"></param>
        public static void WriteTxt(string fileName, string filetxt)
        {
            // FileMode.Create truncates an existing file.
            FileStream fs = new FileStream(fileName, FileMode.Create);
            //开始写入
            byte[] data = System.Text.Encoding.Default.GetBytes(filetxt);
            //开始写入
            fs.Write(data, 0, data.Length);
            //清空缓冲区、关闭流
            fs.Flush();
            fs.Close();
        }


        /// <summary>
        /// 读文件
        /// </summary>
        /// <param name="fileName"></param>
        public static String ReadTxt(string fileName)
        {
            if (File.Exists(fileName))
            {
                StreamReader sr = new StreamReader(fileName, Encoding.Default);
                // Only the first line is returned; an empty string means the file does not exist,
                // and null means it exists but is empty.
                string line = sr.ReadLine();
                sr.Close();
                return line;
            }
            return "";
        }
    }
}
