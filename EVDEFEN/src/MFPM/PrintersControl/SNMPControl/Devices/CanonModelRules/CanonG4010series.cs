/*
 * Reads a Canon printer's page counter, firmware, colour capability, serial number, MAC address
 * and model name over SNMP through Snmp.ReadOID, using the address and community string set in the
 * constructor. It also reads the printer's status code from the device's model.js page over HTTPS.
 * Each SNMP getter stands alone and needs no call order, and most wrap the read in try/catch so
 * that any exception becomes an empty string. GetStatusDevice scans the script text line by line
 * and maps a numeric code to a Portuguese message and an alert level, while supplies and scanning
 * are reported as absent.
 */
using EVDEFEN.Commons.Core.EnumsControl;
using System;
using System.Collections.Generic;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.CanonModelRules
{
    public class CanonG4010series : IDeviceModel
    {
        #region Fields
        /// <summary>
        /// Host address used in every SNMP read and in the status URL; only the constructor sets
        /// it.
        /// </summary>
        private string IpAdress = "";
        private string Community = "";
        #endregion

        #region Constructor
        public CanonG4010series(string ip, string community)
        {
            IpAdress = ip;
            Community = community;
        }
        #endregion


        /// <summary>
        /// Builds at most one General counter from a single SNMP page count, which serves as both
        /// Mono and Total. When the value does not parse, or parses to zero or less, the list comes
        /// back empty rather than holding a zero counter.
        /// </summary>
        public List<Counter> GetCountersList()
        {
            List<Counter> listCounter = new List<Counter>();
            Counter general = new Counter(CounterType.General);
            int totalMonoPage = 0;
            Counter counter = new Counter(CounterType.General);
            bool r = Int32.TryParse(Snmp.ReadOID(IpAdress, Community, ".1.3.6.1.2.1.43.10.2.1.4.1.1"), out totalMonoPage);
            if (r)
            {
                counter.Mono = totalMonoPage;
                counter.Total = totalMonoPage;
            }

            if (counter.Mono > 0)
                listCounter.Add(counter);

            return listCounter;
        }

        /// <summary>
        /// Takes the seventh ';'-separated field of the SNMP string and strips the "VER:" prefix,
        /// so "a;b;c;d;e;f;VER:2.01" yields "2.01". A reply with fewer than seven fields throws
        /// inside the try and yields an empty string, and a blank reply is returned unchanged.
        /// </summary>
        public string GetFirmware()
        {
            string firmware = "";
            try
            {
                firmware = Snmp.ReadOID(IpAdress, Community, ".1.3.6.1.4.1.2699.1.2.1.2.1.1.3.1");
                if (firmware.Trim() != "")
                    firmware = firmware.Split(new char[] { ';' })[6].Replace("VER:", "");
            }
            catch
            {
                return String.Empty;
            }

            return firmware;

        }

        /// <summary>
        /// Treats the printer as colour when the first two OIDs both answer with a non-empty
        /// string, or when the third does. For example r1 "x", r2 "" and r3 "" gives false, while a
        /// non-empty r3 on its own gives true.
        /// </summary>
        public bool GetIsColor()
        {
            string r1 = Snmp.ReadOID(IpAdress, Community, ".1.3.6.1.2.1.43.12.1.1.4.1.2");
            string r2 = Snmp.ReadOID(IpAdress, Community, ".1.3.6.1.2.1.43.12.1.1.4.1.3");
            string r3 = Snmp.ReadOID(IpAdress, Community, ".1.3.6.1.2.1.43.12.1.1.4.1.4");

            if ((r1 != "" && r2 != "") || r3 != "")
                return true;
            else
                return false;

        }

        public string GetSerialNumber()
        {
            string serialNumber = "";
            try
            {
                serialNumber = Snmp.ReadOID(IpAdress, Community, ".1.3.6.1.4.1.1602.1.2.1.8.1.3.1.1");
            }
            catch
            {
                return String.Empty;
            }

            return serialNumber;

        }
        /// <summary>
        /// Returns the raw string of one more SNMP read, or an empty string if the read throws; no
        /// other method here calls it.
        /// </summary>
        public string GetCounterTeste()
        {
            string counterTeste = "";
            try
            {
                counterTeste = Snmp.ReadOID(IpAdress, Community, ".1.3.6.1.2.1.43.11.1.1.9.1.1");
            }
            catch
            {
                return String.Empty; ;
            }

            return counterTeste;

        }
        /// <summary>
        /// Downloads model.js over HTTPS with a callback that accepts every certificate, then reads
        /// lines until the stream ends. Every line containing "g_bst_st " is parsed, so the last
        /// matching line decides the result. Request and network exceptions are not caught and
        /// reach the caller; otherwise the method always returns true.
        /// </summary>
        public bool GetStatusDevice(ref Enum_AlertsLevels nivel, ref string status)
        {
            // The level starts at Green, so a page with no recognised code still reports Green,
            // and status keeps whatever value the caller passed in.
            nivel = Enum_AlertsLevels.Green;
            string url = "https://" + IpAdress + "/JS_MDL/model.js";
            Uri address = new Uri(url);
            System.Net.WebRequest req = System.Net.WebRequest.Create(address);
            System.Net.HttpWebRequest httpReq = req as System.Net.HttpWebRequest;
            if (httpReq != null)
                httpReq.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(AcceptAllCertifications);
            using (System.Net.WebResponse resp = req.GetResponse())
            using (System.IO.Stream stream = resp.GetResponseStream())
            using (System.IO.StreamReader sr = new System.IO.StreamReader(stream))
            {
            string Line = "";
            int statusCode = 0;
            while ((Line = sr.ReadLine()) != null)
            {
                if (Line.Contains("g_bst_st "))
                {
                    // The text after the first '=' is trimmed and stripped of single quotes, so
                    // "g_bst_st = '3'" gives 3. A failed conversion is swallowed and statusCode
                    // keeps its earlier value, which is 0 (ready) on the first match.
                    try
                    {
                        Line = Line.Split(new char[] { '=' })[1];
                        Line = Line.Trim();
                        Line = Line.Replace("'", "");
                        statusCode = Convert.ToInt32(Line);
                    }
                    catch
                    {
                    }

                    // Codes outside 0 to 8 match no case and leave both ref values as they were.
                    switch (statusCode)
                    {
                        case 0:
                            status = "Pronto para imprimir.";
                            nivel = Enum_AlertsLevels.Green;
                            break;
                        case 1:
                            status = "Impressora está executando outra tarefa.";
                            nivel = Enum_AlertsLevels.Green;
                            break;
                        case 2:
                            status = "A impressora está em operação.";
                            nivel = Enum_AlertsLevels.Green;
                            break;
                        case 3:
                            status = "Ocorreu um erro.";
                            nivel = Enum_AlertsLevels.Red;
                            break;
                        case 4:
                            status = "Verifique a impressora.";
                            nivel = Enum_AlertsLevels.Yellow;
                            break;
                        case 5:
                            status = "Limpeza está em andamento.";
                            nivel = Enum_AlertsLevels.Green;
                            break;
                        case 6:
                            status = "O teste de impressão está em andamento.";
                            nivel = Enum_AlertsLevels.Green;
                            break;
                        // Code 7 is the only case that sets Black, and it sets an empty message.
                        case 7:
                            status = "";
                            nivel = Enum_AlertsLevels.Black;
                            break;
                        case 8:
                            status = "Preparando SSL/TLS. Aguarde um pouco e tente carregar novamente.";
                            nivel = Enum_AlertsLevels.Green;
                            break;
                    }
                }


            }
            }
            return true;

        }

        /// <summary>
        /// No supplies are read for this model; callers always get an empty list.
        /// </summary>
        public List<Supply> GetSuppliesList()
        {
            return new List<Supply>();

        }

        /// <summary>
        /// Returns the raw SNMP model string, or an empty string if the read throws.
        /// </summary>
        public string LoadModel()
        {
            string firmware = "";
            try
            {
                firmware = Snmp.ReadOID(IpAdress, Community, ".1.3.6.1.4.1.2699.1.2.1.2.1.1.2.1");
            }
            catch
            {
                return String.Empty;
            }

            return firmware;
        }

        public bool GetIsScan()
        {
            return false;
        }

        public string GetMacAdress()
        {
            string macAdress = "";
            try
            {
                macAdress = Snmp.ReadOID(IpAdress, Community, ".1.3.6.1.4.1.1602.1.3.1.13.0");
            }
            catch
            {
                return String.Empty;
            }
            return macAdress;
        }

        /// <summary>
        /// Certificate callback used by GetStatusDevice. It returns true for every certificate and
        /// policy error, so the HTTPS request goes ahead whatever the chain validation reports.
        /// </summary>
        private bool AcceptAllCertifications(object sender, X509Certificate certification, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            return true;


        }


    }
}
