/*
 * Reads a Canon device's page and scan counters, firmware, colour capability, serial number, MAC
 * address, model name and one cartridge level over SNMP through Snmp.ReadOID. It gets a status
 * code by fetching portal_top.html over HTTP. The address and community string set in the
 * constructor are shared by every read, and no method depends on another having run first.
 * GetStatusDevice scans the page line by line and maps a numeric code to a Portuguese message and
 * an alert level.
 */
using EVDEFEN.Commons.Core.EnumsControl;
using System;
using System.Collections.Generic;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.CanonModelRules
{
    public class CanonMF110 : IDeviceModel
    {
        #region Fields
        private string IpAdress = "";
        private string Community = "";
        #endregion

        #region Constructor
        public CanonMF110(string ip, string community)
        {
            IpAdress = ip;
            Community = community;
        }
        #endregion


        /// <summary>
        /// Returns up to two counters, a General page count and a Scan count, each added only when
        /// its parsed value is above zero. The scan read reuses totalMonoPage, which TryParse
        /// overwrites, but general already holds its own copy by then.
        /// </summary>
        public List<Counter> GetCountersList()
        {
            List<Counter> listCounter = new List<Counter>();
            int totalMonoPage = 0;
            Counter general = new Counter(CounterType.General);
            bool r = Int32.TryParse(Snmp.ReadOID(IpAdress, Community, ".1.3.6.1.2.1.43.10.2.1.4.1.1"), out totalMonoPage);
            if (r)
            {
                general.Mono = totalMonoPage;
                general.Total = totalMonoPage;
            }

            if (general.Mono > 0)
                listCounter.Add(general);

                       
            Counter counter = new Counter(CounterType.Scan);
            bool s = Int32.TryParse(Snmp.ReadOID(IpAdress, Community, ".1.3.6.1.4.1.1602.1.11.2.1.1.3.12"), out totalMonoPage);
            if (s)
            {
                counter.Mono = totalMonoPage;
                counter.Total = totalMonoPage;
            }
            if (counter.Total > 0)
                listCounter.Add(counter);
           
            return listCounter;
        }

        /// <summary>
        /// Takes the seventh ';'-separated field and removes "VER:". A short reply or a failed read
        /// gives an empty string.
        /// </summary>
        public string GetFirmware()
        {
            string firmware = "";
            try
            {
                 firmware = Snmp.ReadOID(IpAdress, Community, ".1.3.6.1.4.1.2699.1.2.1.2.1.1.3.1");
                if (firmware.Trim() != "")
                    firmware = firmware.Split(new char[] {';'})[6].Replace("VER:","");
            }
            catch
            {
                return String.Empty;
            }

            return firmware;
              
        }

        /// <summary>
        /// Reports colour when the first two OIDs both return non-empty strings, or when the third
        /// one does; for example r1 "x", r2 "" and r3 "" gives false.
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
                serialNumber = Snmp.ReadOID(IpAdress, Community, ".1.3.6.1.2.1.43.5.1.1.17.1");
            }
            catch
            {
                return String.Empty;
            }

            return serialNumber;

        }
        /// <summary>
        /// Returns the raw string of the same OID that GetSuppliesList parses as a cartridge level,
        /// or an empty string if the read throws.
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
                return String.Empty; 
            }

            return counterTeste;

        }
        /// <summary>
        /// Downloads portal_top.html and parses every line containing "StatusMessage". The text
        /// after the first '=' is trimmed, stripped of single quotes and converted, so
        /// "StatusMessage = '4'" gives 4, Yellow and "Verifique a impressora.". The last matching
        /// line wins, and a failed conversion keeps the previous code (0 at first, which reads as
        /// ready). Codes outside 0 to 8 leave the ref values unchanged, and the level starts as
        /// Green. Network exceptions reach the caller; otherwise the method returns true.
        /// </summary>
        public bool GetStatusDevice(ref Enum_AlertsLevels nivel, ref string status)
        {
            nivel = Enum_AlertsLevels.Green;
            string url = "http://" + IpAdress + "/portal_top.html";
            Uri address = new Uri(url);
            System.Net.WebRequest req = System.Net.WebRequest.Create(address);
            System.Net.HttpWebRequest httpReq = req as System.Net.HttpWebRequest;
            if (httpReq != null)
                httpReq.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(AcceptAllCertifications);
            System.Net.WebResponse resp = req.GetResponse();
            System.IO.Stream stream = resp.GetResponseStream();
            System.IO.StreamReader sr = new System.IO.StreamReader(stream);
            string Line = "";
            int statusCode = 0;
            while ((Line = sr.ReadLine()) != null)
            {
                if (Line.Contains("StatusMessage"))
                {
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
            sr.Close();
            resp.Close();
            return true;
           
        }

        /// <summary>
        /// Turns one SNMP value into a single black "Cartucho" supply of type 3 whose Percent is
        /// the parsed integer, so "70" gives 70. A read that throws returns null, but a value that
        /// does not parse returns an empty list, so callers must handle both.
        /// </summary>
        public List<Supply> GetSuppliesList()
        {
            string ColorantValue = "";
            try
            {
                ColorantValue = Snmp.ReadOID(IpAdress, Community, ".1.3.6.1.2.1.43.11.1.1.9.1.1");
            }
            catch
            {
                return null;
            }

            List<Supply> listSupply = new List<Supply>();
            Supply supply = new Supply();
            supply.Description = "Cartucho";
            supply.Type = 3;
            supply.DateTimeRead = DateTime.Now;
            supply.ColorantValue = Enum_TonerTypes.Black;
            int percent;
            if (!Int32.TryParse(ColorantValue, out percent))
                return listSupply;
            supply.Percent = percent;
            listSupply.Add(supply);
            return listSupply;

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

        /// <summary>
        /// Scanning is always reported as unsupported for this model.
        /// </summary>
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
        /// Certificate callback attached in GetStatusDevice. It returns true for every certificate
        /// and policy error, so validation never stops the request.
        /// </summary>
        private bool AcceptAllCertifications(object sender, X509Certificate certification, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            return true;


        }


    }
}
