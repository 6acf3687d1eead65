/*
 * Device rule for a Canon model. It reads one general counter, firmware, model, serial number, MAC
 * address and color capability over SNMP, and reads the device status from a script file on the
 * device's HTTPS web page. Most SNMP getters wrap the read in a try block and return an empty
 * string on an exception. The constructor stores only the address and community; no trace is kept,
 * so failures are either swallowed or thrown to the caller.
 */
using System;
using System.Collections.Generic;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.CanonModelRules
{
    public partial class CanonMB5400 : IDeviceModel
    {

        private string IpAdress = "";
        private string Community = "";

        public CanonMB5400(string ip, string community)
        {
            IpAdress = ip;
            Community = community;
        }

        public List<Counter> GetCountersList()
        {
            List<Counter> counterList = new List<Counter>();
            Counter counterMono = new Counter(CounterType.General);
            int value = 0;

            // Contador geral
            Counter counterRelatorioMono = new Counter(CounterType.General);
            // Mono and Total are both set from the single reading, and the counter is listed only
            // when positive, so the list holds zero or one entry.
            bool ok = int.TryParse(Snmp.ReadOID(IpAdress, Community, ".1.3.6.1.2.1.43.10.2.1.4.1.1"), out value);
            if (ok)
            {
                counterRelatorioMono.Mono = value;
                counterRelatorioMono.Total = value;
            }
            if(counterRelatorioMono.Mono > 0)
                counterList.Add(counterRelatorioMono);



            return counterList;
        }

        public string GetFirmware()
        {
            string version = "";

            try
            {
                version = Snmp.ReadOID(IpAdress, Community, ".1.3.6.1.4.1.2699.1.2.1.2.1.1.3.1");
                // The reply is split on semicolons and the seventh field, minus its VER: prefix,
                // is returned; a reply with fewer than seven fields throws
                // IndexOutOfRangeException, which the catch turns into an empty string.
                if (version.Trim() != "")
                    version = version.Split(';')[6].Replace("VER:", "");
            }
            catch
            {
                return string.Empty;
            }

            return version;
        }

        /// <summary>
        /// Reports color when any of the three readings is a non-empty string; all three empty
        /// means false.
        /// </summary>
        public bool GetIsColor()
        {
            string cian = Snmp.ReadOID(IpAdress, Community, ".1.3.6.1.2.1.43.12.1.1.4.1.2");
            string magenta = Snmp.ReadOID(IpAdress, Community, ".1.3.6.1.2.1.43.12.1.1.4.1.3");
            string amarelo = Snmp.ReadOID(IpAdress, Community, ".1.3.6.1.2.1.43.12.1.1.4.1.4");
            if ((cian != "") || (magenta != "") || (amarelo != ""))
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
                return string.Empty;
            }

            return serialNumber;
        }

        /// <summary>
        /// Returns the raw SNMP text of one reading without parsing it, or an empty string on an
        /// exception.
        /// </summary>
        public string GetCounterTeste()
        {
            string teste = "";

            try
            {
                teste = Snmp.ReadOID(IpAdress, Community, ".1.3.6.1.2.1.43.11.1.1.9.1.1");
            }
            catch
            {
                return string.Empty;
            }

            return teste;
        }

        /// <summary>
        /// Sets nivel to OK first, then fetches the status script over HTTPS. A failed request
        /// throws to the caller, and true is returned whenever the page was read, even if no status
        /// line was found.
        /// </summary>
        public bool GetStatusDevice(ref EVDEFEN.Commons.Core.EnumsControl.Enum_AlertsLevels nivel, ref string status)
        {

            nivel = EVDEFEN.Commons.Core.EnumsControl.Enum_AlertsLevels.OK;

            string url = "https://" + IpAdress + "/JS_MDL/model.js";
            Uri serverUri = new Uri(url);
            System.Net.WebRequest request = System.Net.WebRequest.Create(serverUri);
            System.Net.HttpWebRequest httpRequest = request as System.Net.HttpWebRequest;
            if (httpRequest != null)
                httpRequest.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(this.AcceptAllCertifications);
            using (System.Net.WebResponse response = request.GetResponse())
            using (System.IO.Stream dataStream = response.GetResponseStream())
            using (System.IO.StreamReader reader = new System.IO.StreamReader(dataStream))
            {

            string line = "";
            int valor = 0;
            // Every line containing g_bst_st followed by a space is handled, and the last such
            // line wins. The text after the first equals sign is trimmed and has single quotes
            // removed, so g_bst_st = '3' gives 3.
            while ((line = reader.ReadLine()) != null)
            {
                if (line.Contains("g_bst_st "))
                {
                    try
                    {
                        line = line.Split('=')[1];
                        line = line.Trim();
                        line = line.Replace("'", "");
                        // If the conversion fails, valor keeps its previous value, which is 0
                        // before any successful parse, so the status reads as ready to print.
                        valor = Convert.ToInt32(line);
                    }
                    catch { }

                    // Codes 0, 1, 2, 5, 6 and 8 map to OK, 3 to Atencao, 4 to Erro, and 7 to
                    // Nenhum with empty text; any other code leaves nivel at OK and status
                    // unchanged.
                    switch (valor)
                    {
                        case 0:
                            status = "Pronto para imprimir.";
                            nivel = EVDEFEN.Commons.Core.EnumsControl.Enum_AlertsLevels.OK;
                            break;
                        case 1:
                            status = "Impressora está executando outra tarefa.";
                            nivel = EVDEFEN.Commons.Core.EnumsControl.Enum_AlertsLevels.OK;
                            break;
                        case 2:
                            status = "A impressora está em operação.";
                            nivel = EVDEFEN.Commons.Core.EnumsControl.Enum_AlertsLevels.OK;
                            break;
                        case 3:
                            status = "Ocorreu um erro.";
                            nivel = EVDEFEN.Commons.Core.EnumsControl.Enum_AlertsLevels.Atencao;
                            break;
                        case 4:
                            status = "Verifique a impressora.";
                            nivel = EVDEFEN.Commons.Core.EnumsControl.Enum_AlertsLevels.Erro;
                            break;
                        case 5:
                            status = "Limpeza está em andamento.";
                            nivel = EVDEFEN.Commons.Core.EnumsControl.Enum_AlertsLevels.OK;
                            break;
                        case 6:
                            status = "O teste de impressão está em andamento.";
                            nivel = EVDEFEN.Commons.Core.EnumsControl.Enum_AlertsLevels.OK;
                            break;
                        case 7:
                            status = "";
                            nivel = EVDEFEN.Commons.Core.EnumsControl.Enum_AlertsLevels.Nenhum;
                            break;
                        case 8:
                            status = "Preparando SSL/TLS. Aguarde um pouco e tente carregar novamente.";
                            nivel = EVDEFEN.Commons.Core.EnumsControl.Enum_AlertsLevels.OK;
                            break;
                    }
                }
            }
            }

            return true;
        }

        public List<Supply> GetSuppliesList()
        {
            List<Supply> supplyList = new List<Supply>();

            return supplyList;
        }

        public string LoadModel()
        {
            string model = "";

            try
            {
                model = Snmp.ReadOID(IpAdress, Community, ".1.3.6.1.4.1.2699.1.2.1.2.1.1.2.1");
            }
            catch
            {
                return string.Empty;
            }

            return model;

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
                return string.Empty;
            }
            return macAdress;
        }

        #region Funções antigas

        /// <summary>
        /// Certificate validation callback that returns true for any certificate and any
        /// SslPolicyErrors, so the HTTPS request in GetStatusDevice goes ahead whatever certificate
        /// the device presents.
        /// </summary>
        private bool AcceptAllCertifications(object sender, System.Security.Cryptography.X509Certificates.X509Certificate certification, System.Security.Cryptography.X509Certificates.X509Chain chain, System.Net.Security.SslPolicyErrors sslPolicyErrors)
        {
            return true;
        }
        #endregion

    }
}
