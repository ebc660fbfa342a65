/*
 * Appends each message, prefixed with the local date and time, as one line to a log file under the
 * application's App_Data folder, locking so concurrent writes don't interleave.
 */
using System;
using System.IO;
using System.Web;

public class LogWriter {

    /// <summary>
    /// Appends a dated line to App_Data/log.txt
    /// </summary>
    public static void WriteLog(string message) {
        lock (typeof(LogWriter)) {
            File.AppendAllText(HttpRuntime.AppDomainAppPath + "App_Data/log.txt",
                    DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss ") + message + Environment.NewLine);
        }
    }
}
