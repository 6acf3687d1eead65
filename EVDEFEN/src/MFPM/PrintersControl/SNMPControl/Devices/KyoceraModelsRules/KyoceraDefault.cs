/*
 * Gathers page counters and an alert level for a device at a given IP, reading SNMP first and
 * falling back to scraping its web pages over HTTP. GetCountersList reads one SNMP counter and
 * returns it as a single General counter when its Total is positive; otherwise it returns what
 * GetCountersList2 parses from the counter page at Url. GetStatus and GetCountersList2 each fetch
 * a page, attach ServerCertificateValidation to the process-wide callback only around the
 * GetResponse call, then scan the body line by line for script assignments. From each matching
 * line they take the text after the last '=' and strip semicolons and quotes.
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
    public class KyoceraDefault : IKyoceraCounterBehavior
    {
        /// <summary>
        /// Device address, used in both page URLs and the SNMP read, and the host that
        /// ServerCertificateValidation compares requests against.
        /// </summary>
        private string IpAddress = "";
        private string Url = "";
        private string Community = "";

        public KyoceraDefault(string ip,string community)
        {
            IpAddress = ip;
            // Counter page address, built once at construction, so a later change to IpAddress
            // would not reach it.
            Url = "http://" + IpAddress + "/start/StatCntFunc.htm";
            Community = community;
        }
        public List<Counter> GetCountersList()
        {
            List<Counter> counters = new List<Counter>();

            int temp = 0;
            bool success = false;
            Counter TotalCounter = new Counter(CounterType.General);

            // TryParse fails on text that is not a plain integer, and then Mono and Total keep the
            // values the Counter constructor gave them.
            success = Int32.TryParse(Snmp.ReadOID(IpAddress, Community, ".1.3.6.1.4.1.1347.43.10.1.1.12.1.1"),out temp);
            if (success)
            {
                TotalCounter.Mono = temp;
                TotalCounter.Total = temp;
            }
            
            // A Total of zero or less, including after a failed read, switches to the HTTP page,
            // whose list replaces the empty one; that list may itself be empty.
            if (TotalCounter.Total > 0)
            {
                counters.Add(TotalCounter);
            }
            else
            {
                counters = GetCountersList2();
            }

            return counters;
        }
        /// <summary>
        /// Writes nivel and status only when matching lines are found, so a page without them
        /// leaves the caller's values unchanged; an exception from GetResponse propagates once the
        /// handler has been removed.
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
            // The body is read after the finally block, so the callback is already detached;
            // disposing the reader closes the response stream.
            using (StreamReader sr = new StreamReader(Response.GetResponseStream()))
            {
                string line;
                while ((line = sr.ReadLine()) != null)
                {
                    // For a line such as PtrVal[1] = "1"; the text after the last '=' becomes a
                    // bare 1 once semicolons and quotes are removed, which gives Warning.
                    if (line.Contains("PtrVal[1]") && line.Contains("="))
                    {
                        line = line.Trim();
                        line = line.Split('=').Last();
                        line = line.Replace(";", "").Replace("\"", "");
                        // The tests are ordered, so any value containing a 0 is Ok even if it also
                        // holds a 1, such as 10; a value with neither digit, including an empty
                        // one, is Error.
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
                        // An empty LCD value leaves the previously set status in place.
                        if (line != "")
                        {
                            status = line;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A counter line is recognised by three tokens together and skipped when it contains //;
        /// the value after the last '=' goes through Convert.ToInt32, and any exception is caught,
        /// leaving that counter at its constructor values.
        /// </summary>
        private List<Counter> GetCountersList2()
        {
            List<Counter> counters = new List<Counter>();


            Counter ImpCounter = new Counter(CounterType.Copy);
            Counter CopyCounter = new Counter(CounterType.Print);
            Counter TotalCounter = new Counter(CounterType.General);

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

                    if (line.Contains("GlobalNav[4]") && line.Contains("sData[0]") && line.Contains("sLabel[0]") && !line.Contains("//"))
                    {
                        line = line.Trim();
                        line = line.Split('=').Last();
                        line = line.Replace(";", "").Replace("\"", "");

                        try
                        {
                            if (line != "")
                            {
                                // Convert.ToInt32 accepts surrounding spaces, so the text " 1234"
                                // left by the split parses as 1234.
                                ImpCounter.Mono = Convert.ToInt32(line);
                                ImpCounter.Total = ImpCounter.Mono;
                            }
                        }
                        catch
                        { }
                    }

                    if (line.Contains("GlobalNav[2]") && line.Contains("sData[1]") && line.Contains("sLabel[1]") && !line.Contains("//"))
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
                }
            }

            // Each counter is listed only when its Mono is positive, so a page with no matching
            // lines returns an empty list.
            if (CopyCounter.Mono > 0) counters.Add(CopyCounter);
            if (ImpCounter.Mono > 0) counters.Add(ImpCounter);

            // The general counter appears only when both are positive.
            if (CopyCounter.Mono > 0 && ImpCounter.Mono > 0)
            {
                // Adds onto the constructor's starting Mono; from 0, CopyCounter at 1200 and
                // ImpCounter at 300 give 1500.
                TotalCounter.Mono += CopyCounter.Mono + ImpCounter.Mono;
                TotalCounter.Total = TotalCounter.Mono;
                counters.Add(TotalCounter);
            }

            return counters;
        }
        /// <summary>
        /// Because the callback is shared by the whole process while attached, other requests made
        /// at that time also reach it; Address.Host carries no scheme or port, so the comparison
        /// below matches only when IpAddress is a bare host name or address, ignoring case.
        /// </summary>
        private bool ServerCertificateValidation(object sender, X509Certificate certificate, X509Chain chain, System.Net.Security.SslPolicyErrors sslPolicyErrors)
        {
            if (sslPolicyErrors == System.Net.Security.SslPolicyErrors.None)
                return true;
            HttpWebRequest request = sender as HttpWebRequest;
            // Other certificates are accepted only for requests to this device's address.
            if (request != null && request.Address.Host.Equals(IpAddress, StringComparison.OrdinalIgnoreCase))
                return true;
            else
                return false;
        }
    }
}
