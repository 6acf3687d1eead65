/*
 * Obtains counters and an alert level for a device solely from its web pages, with no SNMP
 * community. GetStatus fetches the start page and GetCountersList fetches the counter page at Url.
 * Each attaches ServerCertificateValidation to the process-wide callback only around GetResponse,
 * then reads the body line by line. From script lines carrying the expected tokens it takes the
 * text after the last '=', stripped of semicolons and quotes. Counters are listed only when
 * positive, and a General counter is added from their sum only when both print and copy are
 * positive.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using EVDEFEN.Commons.Core.EnumsControl;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.KyoceraModelsRules
{
    public class KyoceraFS1118MFP : IKyoceraCounterBehavior
    {

        private string IpAddress = "";
        /// <summary>
        /// Counter page address, fixed at construction from the IP; ServerCertificateValidation
        /// also compares request hosts against this string.
        /// </summary>
        private string Url = "";

        public KyoceraFS1118MFP(string ip)
        {
            IpAddress = ip;
            Url = "http://" + IpAddress + "/start/StatCntFunc.htm";
        }

        /// <summary>
        /// Writes nivel and status only for matching lines, so a page without them leaves the
        /// caller's values; an exception from GetResponse propagates once the handler has been
        /// removed.
        /// </summary>
        public void GetStatus(ref Enum_AlertsLevels nivel,ref string status)
        {
            string URLe = "http://" + IpAddress + "/start/start.htm";

            // The handler is on the process-wide callback only while the request is made.
            ServicePointManager.ServerCertificateValidationCallback += ServerCertificateValidation;
            WebRequest wrq = WebRequest.Create(URLe);
            WebResponse Response;
            try
            {
                Response = wrq.GetResponse();
            }
            finally
            {
                ServicePointManager.ServerCertificateValidationCallback -= ServerCertificateValidation;
            }
            using (StreamReader sr = new StreamReader(Response.GetResponseStream()))
            {
                string line;
                while ((line = sr.ReadLine()) != null)
                {
                    // Example: PtrVal[1] = "0"; reduces to a bare 0 and sets Ok; because of the
                    // order of the tests, any value containing 0, such as 10, is Ok, and a value
                    // with neither 0 nor 1 is Error.
                    if (line.Contains("PtrVal[1]") && line.Contains("="))
                    {
                        line = line.Trim();
                        line = line.Split('=').Last();
                        line = line.Replace(";", "").Replace("\"", "");
                        if (line.Contains("0"))
                        {
                            nivel = Enum_AlertsLevels.Ok;
                        }
                        else if (line.Contains("1"))
                        {
                            nivel = Enum_AlertsLevels.Warning;
                        }
                        else
                        {
                            nivel = Enum_AlertsLevels.Error;
                        }
                    }
                    if (line.Contains("LCD[0]") && line.Contains("="))
                    {
                        line = line.Trim();
                        line = line.Split('=').Last();
                        line = line.Replace(";", "").Replace("\"", "");
                        if (line != "")
                        {
                            // Trimmed so the space left after the '=' does not reach the caller;
                            // an empty value keeps the earlier status.
                            status = line.Trim();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Each of the four parsed counters is matched by its GlobalNav, sData and sLabel indexes
        /// together, and lines containing // are skipped.
        /// </summary>
        public List<Counter> GetCountersList()
        {
            List<Counter> counters = new List<Counter>();

            Counter ImpCounter = new Counter(CounterType.Print);
            Counter CopyCounter = new Counter(CounterType.Copy);
            Counter TotalCounter = new Counter(CounterType.General);
            Counter FaxCardioCounter = new Counter(CounterType.FaxReceived);

            Counter ScanCounter = new Counter(CounterType.Scan);
            

            // The handler is on the process-wide callback only while the request is made.
            ServicePointManager.ServerCertificateValidationCallback += ServerCertificateValidation;
            WebRequest wrq = WebRequest.Create(Url);
            WebResponse Response;
            try
            {
                Response = wrq.GetResponse();
            }
            finally
            {
                ServicePointManager.ServerCertificateValidationCallback -= ServerCertificateValidation;
            }
            using (StreamReader sr = new StreamReader(Response.GetResponseStream()))
            {
                string line;
                while ((line = sr.ReadLine()) != null)
                {

                    if (line.Contains("GlobalNav[2]") && line.Contains("sData[0]") && line.Contains("sLabel[0]") && !line.Contains("//"))
                    {
                        line = line.Trim();
                        line = line.Split('=').Last();
                        line = line.Replace(";", "").Replace("\"", "");

                        try
                        {
                            if (line != "")
                            {
                                // Convert.ToInt32 accepts the leading space left by the split;
                                // text that is not an integer throws, the exception is caught, and
                                // the counter keeps its constructor values.
                                ImpCounter.Mono = Convert.ToInt32(line);
                                ImpCounter.Total = ImpCounter.Mono;
                            }
                        }
                        catch
                        { }
                    }

                    if (line.Contains("GlobalNav[4]") && line.Contains("sData[1]") && line.Contains("sLabel[1]") && !line.Contains("//"))
                    {
                        line = line.Trim();
                        line = line.Split('=').Last();
                        line = line.Replace(";", "").Replace("\"", "");
                        try
                        {
                            if (line != "")
                            {
                                CopyCounter.Mono = Convert.ToInt32(line);
                                CopyCounter.Total = CopyCounter.Mono;
                            }
                        }
                        catch
                        { }
                    }

                    if (line.Contains("GlobalNav[5]") && line.Contains("sData[2]") && line.Contains("sLabel[2]") && !line.Contains("//"))
                    {
                        line = line.Trim();
                        line = line.Split('=').Last();
                        line = line.Replace(";", "").Replace("\"", "");
                        try
                        {
                            if (line != "")
                            {
                                FaxCardioCounter.Mono = Convert.ToInt32(line);
                                FaxCardioCounter.Total = FaxCardioCounter.Mono;
                            }
                        }
                        catch
                        { }

                    }
                    // Scan uses GlobalNav[4] with index 0 while copy uses GlobalNav[4] with index
                    // 1, so the sData and sLabel indexes are what tell the two apart.
                    if (line.Contains("GlobalNav[4]") && line.Contains("sData[0]") && line.Contains("sLabel[0]") && !line.Contains("//"))
                    {
                        line = line.Trim();
                        line = line.Split('=').Last();
                        line = line.Replace(";", "").Replace("\"", "");
                        try
                        {
                            if (line != "")
                            {
                                ScanCounter.Mono = Convert.ToInt32(line);
                                ScanCounter.Total = ScanCounter.Mono;
                            }
                        }
                        catch
                        { }
                    }
                }
            }

            // Counters whose Mono is zero or negative are left out, so a page with no matching
            // lines yields an empty list.
            if (ImpCounter.Mono > 0) counters.Add(ImpCounter);
            if (CopyCounter.Mono > 0) counters.Add(CopyCounter);
            if (FaxCardioCounter.Mono > 0) counters.Add(FaxCardioCounter);
            if (ScanCounter.Mono > 0) counters.Add(ScanCounter);

            // Scan is not part of the sum. From a starting Mono of 0, prints of 500, copies of 200
            // and fax of 10 give 710; if either print or copy is not positive, no General counter
            // is added, even when fax is positive.
            if (ImpCounter.Mono > 0 && CopyCounter.Mono > 0)
            {
                TotalCounter.Mono += ImpCounter.Mono + CopyCounter.Mono + FaxCardioCounter.Mono;
                TotalCounter.Total = TotalCounter.Mono;

                counters.Add(TotalCounter);
            }
            return counters;
        }

        /// <summary>
        /// A sender that is an HttpWebRequest whose host equals the Url string, ignoring case, is
        /// accepted whatever the errors; in every other case the certificate passes only when there
        /// are no policy errors.
        /// </summary>
        private bool ServerCertificateValidation(object sender, X509Certificate certificate, X509Chain chain, System.Net.Security.SslPolicyErrors sslPolicyErrors)
        {
            HttpWebRequest request = sender as HttpWebRequest;
            if (request != null && request.Address.Host.Equals(Url, StringComparison.OrdinalIgnoreCase))
                return true;
            else
                return sslPolicyErrors == System.Net.Security.SslPolicyErrors.None;
        }
    }
}
