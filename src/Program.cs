/*
 * Runs one command per call, chosen by the first argument, and prints its result to the console.
 * Each branch checks only the argument count it needs and hands the rest to ProcessHelper. For
 * login, userInfo is filled and logionShow subscribed before logRes runs, and then the cookie left
 * in ToolUtil is printed. An unknown command or too few arguments prints the usage text to
 * standard error and returns 1; a handled command returns 0.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace mdf_md5
{
    static class Program
    {
        /// <summary>
        /// 程序入口: runs one command a run
        /// </summary>
        static int Main(string[] args)
        {
            // The converter cannot write the grabbed frame into a missing folder.
            Directory.CreateDirectory("temporarypic");
            // With no arguments the command is empty, matches no branch and ends in the usage
            // text.
            string command = args.Length > 0 ? args[0] : "";
            if (command == "info" && args.Length >= 3)
            {
                // args[1] picks the mode, 1 for a video and 2 for an image, as the usage text
                // lists, and args[2] is the path.
                VideoEntity entity = ProcessHelper.GetVideoInfo(args[1], args[2]);
                Console.WriteLine(entity.Width + "x" + entity.Height);
            }
            else if (command == "duration" && args.Length >= 2)
            {
                Console.WriteLine(ProcessHelper.GetVideoDuration(args[1]));
            }
            else if (command == "fps" && args.Length >= 2)
            {
                Console.WriteLine(ProcessHelper.GetVdioFps(args[1]));
            }
            else if (command == "ffmpeg" && args.Length >= 2)
            {
                string standardOutput, standardError;
                // The words after "ffmpeg" are rejoined with single spaces, so "mdf_md5 ffmpeg -i
                // a.mp4" passes "-i a.mp4".
                ProcessHelper.Process(string.Join(" ", args, 1, args.Length - 1), out standardOutput, out standardError);
                Console.WriteLine(standardOutput);
                Console.WriteLine(standardError);
            }
            else if (command == "login" && args.Length >= 3)
            {
                ProcessHelper helper = new ProcessHelper();
                helper.userInfo = new Dictionary<string, string> { { "userName", args[1] }, { "userPass", args[2] } };
                // logionShow gets null when no answer could be read, and then the fallback text is
                // printed instead.
                helper.logionShow += resp => Console.WriteLine(resp == null ? "no answer came" : resp.ToString());
                helper.logRes();
                Console.WriteLine("cookie: " + ToolUtil.cookie);
            }
            else if (command == "mac")
            {
                Console.WriteLine(ProcessHelper.getmac());
            }
            else if (command == "check" && args.Length >= 2)
            {
                Console.WriteLine(ProcessHelper.CheckPageUrl(args[1]));
            }
            else if (command == "write" && args.Length >= 3)
            {
                ProcessHelper.WriteTxt(args[1], args[2]);
            }
            else if (command == "read" && args.Length >= 2)
            {
                Console.WriteLine(ProcessHelper.ReadTxt(args[1]));
            }
            else
            {
                Console.Error.WriteLine("usage: mdf_md5 info 1 VIDEO | info 2 IMAGE");
                Console.Error.WriteLine("       mdf_md5 duration VIDEO");
                Console.Error.WriteLine("       mdf_md5 fps VIDEO");
                Console.Error.WriteLine("       mdf_md5 ffmpeg ARGS...");
                Console.Error.WriteLine("       mdf_md5 login USER PASSWORD");
                Console.Error.WriteLine("       mdf_md5 mac");
                Console.Error.WriteLine("       mdf_md5 check URL");
                Console.Error.WriteLine("       mdf_md5 write FILE TEXT");
                Console.Error.WriteLine("       mdf_md5 read FILE");
                return 1;
            }
            return 0;
        }
    }
}
