/*
 * Appends each message as one line, prefixed with the local date and time, to a per-day file in a
 * log folder beside the executable.
 */
using System;
using System.IO;

namespace s2t_expert.utils
{
    public class OperateSaveFile
    {
        /// <summary>
        /// 日志追加到程序目录下 log/yyyyMMdd.log
        /// </summary>
        public static void saveLog(string text)
        {
            string logDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "log");
            // Does nothing when the folder already exists.
            Directory.CreateDirectory(logDir);
            File.AppendAllText(Path.Combine(logDir, DateTime.Now.ToString("yyyyMMdd") + ".log"), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss ") + text + Environment.NewLine);
        }
    }
}
