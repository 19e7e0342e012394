using System;
using System.Globalization;
using System.IO;

namespace ExportUtility
{
    /// <summary>
    /// Appends one dated line per error to AppLog\Log_yyyyMMdd.txt beside the program.
    /// CreateExportFolder makes the AppLog folder when Form1 loads.
    /// </summary>
    public static class AppLog
    {
        public static void Error(string formName, string methodName, string message, string details = "")
        {
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "AppLog", "Log_" + DateTime.Now.ToString("yyyyMMdd", CultureInfo.InvariantCulture) + ".txt");
            string line = $"{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture)} ERROR {formName}.{methodName}: {message} {details}".TrimEnd();
            File.AppendAllText(path, line + Environment.NewLine);
        }
    }
}
