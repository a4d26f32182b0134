/*
 * Runs one external program with no shell or window, gathers its standard output and error line by
 * line, and kills it once a limit in milliseconds has passed. The constructor only stores the
 * settings. Execute starts the program, reads both streams asynchronously into builders and
 * returns their text after the program has ended.
 */
using System;
using System.Diagnostics;
using System.Text;

namespace mdf_md5
{
    class ProcessExecutor : IDisposable
    {
        private Process process = new Process();
        private int timeOut;

        /// <summary>
        /// 准备执行命令, limited to timeOut milliseconds
        /// </summary>
        public ProcessExecutor(string fileName, string arguments, int timeOut)
        {
            this.timeOut = timeOut;
            process.StartInfo.FileName = fileName;
            process.StartInfo.Arguments = arguments;
            // Redirecting the streams requires UseShellExecute to be false; otherwise Start
            // throws.
            process.StartInfo.UseShellExecute = false;
            process.StartInfo.CreateNoWindow = true;
            process.StartInfo.RedirectStandardOutput = true;
            process.StartInfo.RedirectStandardError = true;
        }

        /// <summary>
        /// 执行命令, killing it when it still runs after the limit
        /// </summary>
        public void Execute(out string standardOutput, out string standardError)
        {
            StringBuilder output = new StringBuilder();
            StringBuilder error = new StringBuilder();
            // Data is null at the end of a stream, so that last event adds no empty line.
            process.OutputDataReceived += (sender, e) => { if (e.Data != null) output.AppendLine(e.Data); };
            process.ErrorDataReceived += (sender, e) => { if (e.Data != null) error.AppendLine(e.Data); };
            process.Start();
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
            // For example, a 30 s sleep with timeOut 500 makes this return false after half a
            // second, and the program is killed.
            if (!process.WaitForExit(timeOut))
            {
                process.Kill();
            }
            // Waits for both streams to reach their end.
            process.WaitForExit();
            standardOutput = output.ToString();
            standardError = error.ToString();
        }

        /// <summary>
        /// 释放进程
        /// </summary>
        public void Dispose()
        {
            process.Dispose();
        }
    }
}
