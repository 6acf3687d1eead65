using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;

namespace EVDEFEN.MFPM.Class
{
    /// <summary>
    /// Small helpers shared by the printer rules, the billing collectors and the test window.
    /// </summary>
    public class Utils
    {
        /// <summary>
        /// Version of the running program.
        /// </summary>
        public string GetVersion
        {
            get
            {
                Assembly assembly = Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly();
                return assembly.GetName().Version.ToString();
            }
        }

        /// <summary>
        /// The page at http://ip/path, or an empty string when it cannot be read.
        /// </summary>
        public string getHtmlResponse(string ip, string path)
        {
            try
            {
                using (WebClient client = new WebClient())
                {
                    client.Encoding = Encoding.UTF8;
                    return client.DownloadString("http://" + ip + path);
                }
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// How many times the pattern occurs in the text.
        /// </summary>
        public int getStrCount(string text, string pattern)
        {
            if (string.IsNullOrEmpty(text) || string.IsNullOrEmpty(pattern))
                return 0;
            int count = 0;
            for (int i = text.IndexOf(pattern, StringComparison.Ordinal); i >= 0; i = text.IndexOf(pattern, i + pattern.Length, StringComparison.Ordinal))
                count++;
            return count;
        }

        /// <summary>
        /// The text between the first pair of double quotes of a line such as
        /// JobUsername[Index] = "maria";
        /// </summary>
        public string GetValueDoubleQuotes(string line)
        {
            int start = line.IndexOf('"');
            int end = start < 0 ? -1 : line.IndexOf('"', start + 1);
            return end < 0 ? string.Empty : line.Substring(start + 1, end - start - 1);
        }

        /// <summary>
        /// The number a line holds, such as var totaljobcount = "25";
        /// </summary>
        public int GetValueDoubleOnlyNumber(string line)
        {
            return Convert.ToInt32(new string(line.Where(char.IsDigit).ToArray()));
        }
    
        /// <summary>
        /// Arguments of the headless browser: Chromium run as root needs no sandbox, and on a
        /// closed network must not reach out for its own services.
        /// </summary>
        public static readonly string[] BrowserArgs = { "--no-sandbox", "--disable-background-networking", "--disable-component-update", "--disable-sync", "--no-first-run" };

        /// <summary>
        /// The installed browser the rules drive: the given path, else chromium or chrome on the
        /// machine's PATH. Nothing downloads a browser.
        /// </summary>
        public static string FindBrowser(string installed)
        {
            if (!string.IsNullOrEmpty(installed) && File.Exists(installed))
                return installed;
            foreach (string folder in (Environment.GetEnvironmentVariable("PATH") ?? string.Empty).Split(Path.PathSeparator))
                foreach (string name in new[] { "chromium", "chrome" })
                    if (File.Exists(Path.Combine(folder, name)))
                        return Path.Combine(folder, name);
            return installed;
        }
    }
}
