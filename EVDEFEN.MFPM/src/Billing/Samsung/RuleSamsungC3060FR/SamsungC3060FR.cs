using EVDEFEN.Commons.Core.TraceControl;
using EVDEFEN.MFPM.PrintersControl.Printers;
using System;
using System.Net;
using System.Text;

namespace EVDEFEN.MFPM.Billing.Samsung.RuleSamsungC3060FR
{
    /// <summary>
    /// Billing of the Samsung C3060FR: its completed-job list, asked for whole in one POST, goes
    /// to the Samsung Parser, which drops the jobs already billed and writes the KBF.
    /// </summary>
    public class SamsungC3060FR
    {
        private string _ipAddress;
        private Printer _printer;
        private Trace _trace;

        public SamsungC3060FR(string ipAddress, Printer printer, Trace trace)
        {
            _ipAddress = ipAddress;
            _printer = printer;
            _trace = trace;
        }

        public void StartCollect()
        {
            try
            {
                string packet;
                using (WebClient client = new WebClient())
                {
                    client.Encoding = Encoding.UTF8;
                    client.Headers[HttpRequestHeader.ContentType] = "application/x-www-form-urlencoded";
                    packet = client.UploadString("http://" + _ipAddress + "/sws/app/gnb/jobs/GetCompleteJobs.jsp", "start=0&limit=100000");
                }
                new Parser(_printer, _trace).Execute(packet, _printer.ModelName.ToUpper());
            }
            catch (Exception ex)
            {
                _trace.Write("SamsungC3060FR (" + _ipAddress + "): " + ex.ToString());
            }
        }
    }
}
