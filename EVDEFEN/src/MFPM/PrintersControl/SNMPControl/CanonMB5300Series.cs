/*
 * Reads a printer's identity, counters and status over HTTP from its embedded web interface, using
 * pages under /rui/, and shapes the results for IDeviceModel. Each public method builds a URL from
 * the address given to the constructor, fetches one page with WebRequest or XmlDocument.Load, and
 * extracts the values it needs. No page is cached, so every call is a fresh request and the
 * methods can be called in any order. GetSerialNumber, GetMacAdress and GetStatusDevice all read
 * the same LAN settings page, and GetSuppliesList calls GetSerialNumber. No method here catches
 * exceptions, so network and parse failures reach the caller.
 */
#region using

using System;
using System.Collections.Generic;
using System.Net;
using System.Xml;
using System.IO;

using EVDEFEN.Commons.Core.EnumsControl;
using EVDEFEN.Commons.Core.TraceControl;
using EVDEFEN.Commons.SettingsMFPM;
using HtmlAgilityPack;

#endregion

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl
{
    /// <summary>
    /// Descrição resumida de CanonMB5300Series
    /// </summary>    
    public class CanonMB5300Series: IDeviceModel
    {
        #region "Atributos"
        
        #region "Atributos globais"
        private string _device_NormalHTML;
        private string _device_FieryHTML;
        private string _counters_NormalHTML;
        private string _counters_FieryHTML;

        private System.Threading.AutoResetEvent _autoEvent;

        private string _ip="";
        /// <summary>
        /// Trace given to the constructor; only LoadModel writes to it, while the counter, supply
        /// and status methods obtain their own Trace from TraceManager using the configured trace
        /// folder.
        /// </summary>
        Trace trace = null;
        #endregion

        #endregion

        #region "Construtories"
        /// <summary>
        /// Only stores the address and trace; no request is made until a read method is called.
        /// LoadModel calls trace.Write without a null check, so passing null makes LoadModel throw
        /// NullReferenceException.
        /// </summary>
        public CanonMB5300Series(string ip, Trace trace)
        {
            this.trace = trace;
            _ip = ip;
            
        }
        #endregion

        #region ModelRules Members


        #region Model
        /// <summary>
        /// Realiza leitura do model do equipamento
        /// </summary>
        /// <returns></returns>
        public string LoadModel()
        {            

            // Stays null when no line of the script yields a non-empty value, so callers can
            // receive null.
            string _model = null;
            trace.Write("[IP]: " + _ip);
            // The response is JavaScript, not XML, so it is read as plain text and searched line
            // by line below; the query string is sent exactly as written.
            string url= "http://" + this._ip + "/rui/JS_MDL/model.js?ver=2.030-1777";
            Uri XML_URI = new Uri(url);
            WebRequest request = WebRequest.Create(XML_URI);
            string model;
            // The nested using blocks dispose the reader, stream and response even if ReadToEnd
            // throws; GetResponse throws WebException when the connection fails or the server
            // returns an error status.
            using (WebResponse response = request.GetResponse())
            using (Stream dataStream = response.GetResponseStream())
            using (StreamReader reader = new StreamReader(dataStream))
            {
                model = reader.ReadToEnd();
            }

            // Splitting on '\n' alone leaves a trailing '\r' on each line when the script uses
            // CRLF line endings.
            string[] linhas = model.Split('\n');
            foreach (string linha in linhas)
            {
                 // The first line mentioning g_data_bonname whose stripped remainder is non-blank
                 // wins; a blank assignment is skipped and the search continues.
                 if (linha.Contains("g_data_bonname"))
                 {
                    // Removes the exact prefix, every semicolon and every double quote, e.g. var
                    // g_data_bonname="ABC"; becomes ABC. If the line has spaces around '=' the
                    // prefix does not match and that text stays in the result.
                    string linhanx = linha.Replace("var g_data_bonname=", "").Replace(";", "").Replace("\"", "");
                    if (linhanx.Trim() != "")
                    {
                        // The untrimmed text is stored; Trim is used only for the emptiness test,
                        // so leading spaces or a trailing '\r' remain in the returned model.
                        _model = linhanx;
                        break;
                    }
                 }   
            }
            trace.Write("[MODEL]: " + _model);
             return _model;
        }
        #endregion
                
        #region "Firmware"
        /// <summary>
        /// Realiza leitura do firmware da impressora
        /// </summary>
        /// <returns></returns>
        public string GetFirmware()
        {
            // Returned as an empty string when no PAGE_FIRMUPINFO element has a FIRM_CURRENT_VER
            // child.
            string firmware="";
            string url = "http://" + _ip + "/rui/firm_version.cgi";
            XmlDocument xmlDoc = new XmlDocument();
            // XmlDocument.Load downloads and parses the URL in one step; an unreachable device
            // throws WebException and a response that is not well-formed XML throws XmlException.
            xmlDoc.Load(url);
            // GetElementsByTagName searches the whole document at any depth; with several matches,
            // the last one that has FIRM_CURRENT_VER decides the result.
            XmlNodeList nodelist = xmlDoc.GetElementsByTagName("PAGE_FIRMUPINFO");
            foreach (XmlNode node in nodelist)
            {

                // The XmlNode indexer returns the first direct child with that name, or null when
                // there is none.
                if (node["FIRM_CURRENT_VER"] != null)
                {
                    firmware = node["FIRM_CURRENT_VER"].InnerText;                    
                }
                
            }

            return firmware;

           
        }

        #endregion
        
        #region "GetSerialNumber"
        /// <summary>
        /// Realizar a leitura do serial number do equipamento
        /// </summary>
        /// <returns></returns>
        public string GetSerialNumber()
        {
            // Holds the value returned as the serial number; it stays empty when no
            // CONFIRM_LAN_SETTINGS element has a MAC_ADD child.
            string bonjours="";
            // Same page as GetMacAdress and GetStatusDevice; each call downloads it again.
            string url = "http://" + _ip + "/rui/ut_get_lan_setting_info.cgi";
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load(url);
            XmlNodeList nodelist = xmlDoc.GetElementsByTagName("CONFIRM_LAN_SETTINGS");
            foreach (XmlNode node in nodelist)
            {

                if (node["MAC_ADD"] != null)
                {
                    bonjours = node["MAC_ADD"].InnerText;
                    // The serial number is the MAC_ADD text with every hyphen removed, e.g.
                    // 00-11-22-AA-BB-CC becomes 001122AABBCC; colons or other separators are left
                    // in place.
                    bonjours = bonjours.Replace("-","");
                }

            }

            return bonjours;
        }
        #endregion
       
        #region "GetAdressMac"
        /// <summary>
        /// Realiza leitura do Adress MAC do equipamento
        /// </summary>
        /// <returns></returns>
        public string GetMacAdress()
        {

            // Stays empty when no MAC_ADD child is found under any CONFIRM_LAN_SETTINGS element.
            string macAddress = "";
            string url = "http://" + _ip + "/rui/ut_get_lan_setting_info.cgi";
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load(url);            
            XmlNodeList nodelist = xmlDoc.GetElementsByTagName("CONFIRM_LAN_SETTINGS");
            foreach (XmlNode node in nodelist)
            {

                if (node["MAC_ADD"] != null)
                {
                    // Unlike GetSerialNumber, the text is returned as the device sends it, hyphens
                    // included; with several matching elements the last one wins.
                    macAddress = node["MAC_ADD"].InnerText;
                }

            }

            return macAddress;


        }

        #endregion

        #region "GetCountersList"
        /// <summary>
        /// Realizar a leitura dos contadores da impressora
        /// </summary>
        /// <returns></returns>
        public List<Counter> GetCountersList()
        {
            // Always receives four entries, added in this order: General (product prints), Copy,
            // Print (other functions) and Scan. A counter whose section is missing from the page
            // is still added, holding the values Counter starts with.
            List<Counter> _counters = new List<Counter>();
            Counter _printCount = new Counter(CounterType.General);
            Counter _copyCount = new Counter(CounterType.Copy);
            // Figures from OTHER_FUNC_PRINT_COUNT are reported under CounterType.Print, while
            // product prints go under CounterType.General.
            Counter _otherCount = new Counter(CounterType.Print);
            Counter _scanCount = new Counter(CounterType.Scan);
            XmlDocument xmlDoc = new XmlDocument();
            string url = "";

            Settings_MFPM config = Settings_MFPM.Instance;
            string traceFolder = config.TraceFolder;
            Trace trace = TraceManager.GetInstance(traceFolder, "CononMB5300Series - GetCountersList");

            //PrintCount
            url = "http://" + _ip + "/rui/ut_get_use_record.cgi";
            // One download serves all four sections, which are read from this same XmlDocument
            // below.
            xmlDoc.Load(url);
            
            // If several PRODUCT_PRINT_COUNT elements exist, later ones overwrite values set by
            // earlier ones and add their own duplex count on top.
            XmlNodeList nodelist = xmlDoc.GetElementsByTagName("PRODUCT_PRINT_COUNT");
            foreach (XmlNode node in nodelist)
            {
               
                if (node["PRODUCT_MONO"] != null)
                {
                    // Convert.ToInt32 throws FormatException for empty or non-numeric text and
                    // OverflowException above Int32.MaxValue, aborting the whole method with no
                    // list returned.
                    _printCount.Mono = System.Convert.ToInt32(node["PRODUCT_MONO"].InnerText);                   
                }

                if (node["PRODUCT_COLOR"] != null)
                {
                    _printCount.Color = System.Convert.ToInt32(node["PRODUCT_COLOR"].InnerText);
                }

                if (node["PRODUCT_TOTAL"] != null)
                {
                    _printCount.Total = System.Convert.ToInt32(node["PRODUCT_TOTAL"].InnerText);
                }

                // A device total of zero is replaced by Mono + Color when either part is positive;
                // e.g. Mono 100, Color 50, Total 0 gives Total 150. A non-zero device total is
                // kept as sent.
                if ((_printCount.Total == 0) && ((_printCount.Mono > 0) || (_printCount.Color > 0)))
                {
                    _printCount.Total = _printCount.Mono + _printCount.Color;
                }

                // The duplex count is added to both Mono and Total after the fallback above;
                // continuing the example, PRODUCT_DUP 10 gives Mono 110 and Total 160, while Color
                // stays 50.
                if (node["PRODUCT_DUP"] != null)
                {
                    _printCount.Mono = _printCount.Mono +  System.Convert.ToInt32(node["PRODUCT_DUP"].InnerText);
                    _printCount.Total = _printCount.Total + System.Convert.ToInt32(node["PRODUCT_DUP"].InnerText);
                }
            }

            //Adiciona counter
            _counters.Add(_printCount);

            //CopyCount
            nodelist = xmlDoc.GetElementsByTagName("COPY_PRINT_COUNT");
            foreach (XmlNode node in nodelist)
            {

                if (node["COPY_MONO"] != null)
                {
                    _copyCount.Mono = System.Convert.ToInt32(node["COPY_MONO"].InnerText);
                }

                if (node["COPY_COLOR"] != null)
                {
                    _copyCount.Color = System.Convert.ToInt32(node["COPY_COLOR"].InnerText);
                }
                // Total is recomputed from the two parts on every pass, and no device total is
                // read for copies; e.g. Mono 30 and Color 12 give Total 42.
                _copyCount.Total = _copyCount.Mono + _copyCount.Color;
            }

            //Adiciona counter
            _counters.Add(_copyCount);

            //OtherCount
            nodelist = xmlDoc.GetElementsByTagName("OTHER_FUNC_PRINT_COUNT");
            foreach (XmlNode node in nodelist)
            {

                if (node["OTHER_MONO"] != null)
                {
                    _otherCount.Mono = System.Convert.ToInt32(node["OTHER_MONO"].InnerText);
                }

                if (node["OTHER_COLOR"] != null)
                {
                    _otherCount.Color = System.Convert.ToInt32(node["OTHER_COLOR"].InnerText);
                }
                // Same rule as copies: Total is the sum of Mono and Color, not a value read from
                // the page.
                _otherCount.Total = _otherCount.Mono + _otherCount.Color;
            }

            //Adiciona counter
            _counters.Add(_otherCount);

            //ScanCount
            nodelist = xmlDoc.GetElementsByTagName("SCAN_COUNT");
            foreach (XmlNode node in nodelist)
            {

                if (node["SCAN_TOTAL"] != null)
                {
                    // The single SCAN_TOTAL figure is stored as Mono. Color is never set for
                    // scans, so Total equals SCAN_TOTAL plus whatever Color a new Counter starts
                    // with.
                    _scanCount.Mono = System.Convert.ToInt32(node["SCAN_TOTAL"].InnerText);
                }

                _scanCount.Total = _scanCount.Mono + _scanCount.Color;
            }
            
            //Adiciona counter
            _counters.Add(_scanCount);

            // List length is always four, so a missing section cannot be told apart from a present
            // one by counting entries.
            return _counters;

        }
        #endregion

        #region "GetIsScan"
        /// <summary>
        /// Define se é um equipamento com Scan
        /// </summary>
        /// <returns></returns>
        public bool GetIsScan()
        {
            // Constant result; scanning support is not queried from the device.
            return true;
        }
        #endregion

        #region "GetSuppliesList"
        /// <summary>
        /// Realizar a leitura dos suprimentos do equipamento
        /// </summary>
        /// <returns></returns>
        public List<Supply> GetSuppliesList()
        {
            Settings_MFPM config = Settings_MFPM.Instance;
            string traceFolder = config.TraceFolder;
            Trace trace = TraceManager.GetInstance(traceFolder, "CononMB5300Series - GetSuppliesList");


            List<Supply> _supplies = new List<Supply>();
            string serialToner="";            
            Supply tonerCyan = new Supply();

            tonerCyan.Description = "Supply Toner/Cartridge";
            tonerCyan.Type = 2;
            // Read time is local time taken when the method runs, before any request is made.
            tonerCyan.DateTimeRead = DateTime.Now;
            tonerCyan.ColorantValue = Enum_TonerTypes.Black;
            
            //Obtem o serial number do equipamento, pois o mesmo não contém o serial number dos suprimentos

            serialToner = GetSerialNumber();
            // Percent gets -3 only when GetSerialNumber yields a non-blank MAC-derived value; that
            // call makes its own request to the LAN settings page, and a failure there throws out
            // of this method.
            if (serialToner.Trim()!="")
            {
                tonerCyan.Percent = -3;
                              
            }

            return _supplies;


        }
        #endregion

        #region "GetIsColor"
        /// <summary>
        /// Define se é um equipamento color
        /// </summary>
        /// <returns></returns>
        public bool GetIsColor()
        {
            // Constant result; colour support is not queried from the device.
            return true;
        }
        #endregion
        #endregion
       

        #region GetAlerts

        #region GetStatusDevice
        /// <summary>
        /// Realiza o tratamento das informações de status do XML, de acordo com o modelo
        /// </summary>
        /// <param name="nivel"></param>
        /// <param name="status"></param>
        /// <returns></returns>
        public bool GetStatusDevice(ref Enum_AlertsLevels nivel, ref  string status)
        {
            // Fills nivel from BST_STATE and status from ERR_DISP_STATE. Both are ref parameters,
            // so when BST_STATE is absent the caller's incoming nivel is left untouched. Returns
            // true whenever the page loads; a load or parse failure throws instead of returning
            // false.
            XmlDocument xmlDoc = new XmlDocument();
            string url = "";
            string _errDispState = "";
            string _warningId = "";
            string _bstState = "";
            string _idLabel = "";
            string _status = "";

            //Cria o trace
            Settings_MFPM config = Settings_MFPM.Instance;
            string traceFolder = config.TraceFolder;
            Trace trace = TraceManager.GetInstance(traceFolder, "CononMB5300Series - GetStatusEspecifico");
            trace.Write("[Início]");
            url = "http://" + _ip + "/rui/ut_get_lan_setting_info.cgi";
            // Loads the same ut_get_lan_setting_info.cgi page that GetSerialNumber and
            // GetMacAdress read.
            xmlDoc.Load(url);

            trace.Write("Obtendo dados de status do XML...");
            // DocumentElement[name] looks only at direct children of the root element, unlike the
            // GetElementsByTagName searches in the other methods, so a status tag nested deeper is
            // treated as absent.
            XmlElement element = xmlDoc.DocumentElement["ERR_DISP_STATE"];
            if (element != null)
            {
                trace.Write("[ERR_DISP_STATE]: " + element.InnerText);
                _errDispState = element.InnerText;
            }

            XmlElement element1 = xmlDoc.DocumentElement["WARNING_ID"];
            if (element1 != null)
            {
                trace.Write("[WARNING_ID]: " + element1.InnerText);
                _warningId = element1.InnerText;
            }

            XmlElement element2 = xmlDoc.DocumentElement["BST_STATE"];
            if (element2 != null)
            {
                trace.Write("[BST_STATE]: " + element2.InnerText);
                _bstState = element2.InnerText;

                // Exact, case-sensitive match: 0 gives AllOK, 3 gives Warning, 4 gives Alert, and
                // any other text, including values with surrounding whitespace, gives NotDefined.
                switch (_bstState)
                {

                    case "0":
                        nivel = Enum_AlertsLevels.AllOK;
                        break;

                    case "3":
                        nivel = Enum_AlertsLevels.Warning;
                        break;
                    case "4":
                        nivel = Enum_AlertsLevels.Alert;
                        break;
                    default:
                        nivel = Enum_AlertsLevels.NotDefined;
                        break;
                }

            }

            // Each known ERR_DISP_STATE code selects a label id and a Portuguese message, and
            // stacked case labels let several codes share one entry. An empty value (tag missing)
            // or an unlisted code reaches default and leaves _status empty.
            switch (_errDispState)
            {
                // The idle code sets a message but leaves the label id empty.
                case "HTTP_ERR_DISP_IDLE":
                    _status = "Pronto para imprimir";
                    break;
                case "HTTP_ERR_DISP_DSC_5B00":
                    _idLabel = "MES0235";
                    _status = "Erro na impressora. Entre em contato com a central de manutenção";           
                    break;
                case "HTTP_ERR_DISP_DSC_5B01":
                    _idLabel = "MES0362";
                    _status = "Absorvente de tinta cheio. Entre em contato com a central de manutenção para substituição";           
                    break;
                case "HTTP_ERR_DISP_DSC_ETC":
                     _idLabel = "MES0237";
                     _status = "Erro de serviço";           
                     break;
                case "HTTP_ERR_DISP_DOC_1000":
                     _idLabel = "MES0238";
                     _status = "Não há papel na bandeja traseira";          
                     break;
                case "HTTP_ERR_DISP_DOC_1001":
                     _idLabel = "MES0239";
                     _status = "Não há bandeja de disco. Defina a bandeja";                    
                     break;
                case "HTTP_ERR_DISP_DOC_1002":
                     _idLabel = "MES0240";
                     _status = "Disco imprimível não definido. Coloque um disco na bandeja";
                     break;
                case "HTTP_ERR_DISP_DOC_1003":
                     _idLabel = "MES0241";
                     _status = "Não há papel no cassete";        
                     break;
                case "HTTP_ERR_DISP_DOC_1007":
                     _idLabel = "MES0536";
                     _status = "Não há papel no cassete 1";
                     break;
                case "HTTP_ERR_DISP_DOC_1008":
                    _idLabel = "MES0537";
                    _status = "Não há papel no cassete 2";
                     break;
                 case "HTTP_ERR_DISP_DOC_1200":
                     _idLabel = "MES0243";
                     _status = "A tampa da impressora está aberta. Feche-a";
                     break;
                // The _ERR variant maps to the same label and text as HTTP_ERR_DISP_DOC_1200.
                case "HTTP_ERR_DISP_DOC_1200_ERR":
                     _idLabel = "MES0243";
                    _status = "A tampa da impressora está aberta. Feche-a";
                         break;
                case "HTTP_ERR_DISP_DOC_1300":
                        _idLabel = "MES0244";
                    _status = "O papel está atolado no slot de saída do papel. Remova o papel preso lentamente com as duas mãos";
                        break;
                case "HTTP_ERR_DISP_DOC_1300_ETC":
                        _idLabel = "MES0583";
                        _status = "O papel está atolado. Remova-o do interior da tampa frontal";
                        break;
                case "HTTP_ERR_DISP_DOC_1303":
                        _idLabel = "MES0245";
                        _status = "O papel está atolado na unidade de transporte. Remova o papel preso lentamente com as duas mãos";
                        break;
                case "HTTP_ERR_DISP_DOC_1303_ETC":
                    case "HTTP_ERR_DISP_DOC_1311_ETC":
                    case "HTTP_ERR_DISP_DOC_1312_ETC":
                    case "HTTP_ERR_DISP_DOC_1314":
                     _idLabel = "MES0584";
                     _status = "O papel está atolado. Remova-o do interior da tampa traseira";
                        break;
                case "HTTP_ERR_DISP_DOC_1304":
                        _idLabel = "MES0246";
                        _status = "O papel está atolado na unidade de transporte duplex. Remova o papel preso lentamente com as duas mãos";
                        break;
                case "HTTP_ERR_DISP_DOC_1310":
                        _idLabel = "MES0247";
                        _status = "Papel não compatível com impressão frente e verso. Remova-o";
                        break;
                case "HTTP_ERR_DISP_DOC_1311":
                        _idLabel = "MES0538";
                        _status = "O papel está atolado no cassete 1. Remova o papel preso lentamente com as duas mãos";
                        break;
                case "HTTP_ERR_DISP_DOC_1312":
                        _idLabel = "MES0539";
                        _status = "O papel está atolado no cassete 2. Remova o papel preso lentamente com as duas mãos";
                        break;
                case "HTTP_ERR_DISP_DOC_1313":
                        _idLabel = "MES0540";
                        _status = "O papel está atolado. Remova o papel preso lentamente com as duas mãos";
                        break;
                case "HTTP_ERR_DISP_DOC_1401":
                        _idLabel = "MES0248";
                        _status = "A cabeça de impressão não está instalada. Instale-a";                        
                        break;
                case "HTTP_ERR_DISP_DOC_1403":
                    case "HTTP_ERR_DISP_DOC_1405":
                        _idLabel = "MES0249";
                        _status = "Tipo de cabeça de impressão incorreto. Instale a cabeça de impressão correta";
                        break;
                // This group and the next one produce identical message text but different label
                // ids (MES0250 here, MES0363 there).
                case "HTTP_ERR_DISP_DOC_1410":
                    case "HTTP_ERR_DISP_DOC_1660":
                    case "HTTP_ERR_DISP_DOC_1684":
                    case "HTTP_ERR_DISP_DOC_1687":
                        _idLabel = "MES0250";
                        _status = "Não foi possível identificar um cartucho de tinta";
                        break;
                 case "HTTP_ERR_DISP_DOC_1410_ETC":
                     case "HTTP_ERR_DISP_DOC_1660_ETC":
                     case "HTTP_ERR_DISP_DOC_1682":
                     case "HTTP_ERR_DISP_DOC_1684_ETC":
                     case "HTTP_ERR_DISP_DOC_168A":
                     _idLabel = "MES0363";
                     _status = "Não foi possível identificar um cartucho de tinta";
                     break;
                 case "HTTP_ERR_DISP_DOC_1485":
                     _idLabel = "MES0364";
                     _status = "O cartucho de tinta apropriado não está instalado. Instale o cartucho de tinta apropriado";
                         break;
                     // This code and its _ETC variant share the message text but use different
                     // label ids.
                     case "HTTP_ERR_DISP_DOC_1600":
                        _idLabel = "MES0252";
                         _status = "A tinta pode ter acabado. Recomenda-se a substituição do cartucho de tinta";
                         break;
                     case "HTTP_ERR_DISP_DOC_1600_ETC":
                         _idLabel = "MES0576";
                         _status = "A tinta pode ter acabado. Recomenda-se a substituição do cartucho de tinta";
                         break;
                     case "HTTP_ERR_DISP_DOC_1680":
                         _idLabel = "MES0254";
                         _status = "Alguns cartuchos de tinta não estão instalados no lugar";
                         break;
                     case "HTTP_ERR_DISP_DOC_1681":
                         _idLabel = "MES0255";
                         _status = "Há mais de um cartucho de tinta da mesma cor instalado";
                         break;

                    case "HTTP_ERR_DISP_DOC_1683":
                         _idLabel = "MES0256";
                         _status = "Não é possível detectar corretamente o nível restante de tinta. Substitua o cartucho de tinta";
                         break;

                    case "HTTP_ERR_DISP_DOC_1688":
                         _idLabel = "MES0258";
                         _status = "A tinta acabou. Substitua o cartucho de tinta";
                         break;

                    case "HTTP_ERR_DISP_DOC_1688_PIN":
                         _idLabel = "MES0577";
                         _status = "A tinta acabou. Substitua o cartucho de tinta por um novo. Para cotinuar a imprimir, pressione e mantenha pressionado [Parar] na impressora por pelo menos 5 segundos";
                         break;
                     case "HTTP_ERR_DISP_DOC_1688_DISPO":
                         _idLabel = "MES0367";
                         _status = "A tinta acabou. Substitua o cartucho de tinta";
                         break;
                     case "HTTP_ERR_DISP_DOC_1689":
                         _idLabel = "MES0380";
                         _status = "A impressora detectou a situação de falta de tinta. Substitua o cartucho de tinta";
                         break;
                     case "HTTP_ERR_DISP_DOC_1700":
                         _idLabel = "MES0259";
                         _status = "O absorvente de tinta está quase cheio. Entre em contato com a central de manutenção o quanto antes";
                         break;
                     case "HTTP_ERR_DISP_DOC_1700_ETC":
                         _idLabel = "MES0368";
                         _status = "O absorvente de tinta está quase cheio. Entre em contato com a central de manutenção para substituição o quanto antes";
                         break;
                     case "HTTP_ERR_DISP_DOC_1754":
                         _idLabel = "MES0581";
                         _status = "Não é possível imprimir porque um cartucho de tinta não está instalado adequadamente";
                         break;
                     case "HTTP_ERR_DISP_DOC_1755":
                         _idLabel = "MES0578";
                         _status = "A tinta acabou. Para manter a qualidade, a impressora não poderá continuar a imprimir sob a situação de falta de tinta";
                         break;
                     case "HTTP_ERR_DISP_DOC_1830":
                         _idLabel = "MES0260";
                         _status = "Erro de tempo limite";
                         break;
                     case "HTTP_ERR_DISP_DOC_1850":
                         case "HTTP_ERR_DISP_DOC_1855":
                         _idLabel = "MES0261";
                         _status = "Abra a guia da bandeja do disco e defina a bandeja do disco";
                         break;
                     case "HTTP_ERR_DISP_DOC_1851":
                         case "HTTP_ERR_DISP_DOC_1856":
                         _idLabel = "MES0262";
                         _status = "A guia da bandeja do disco está aberta. Feche a guia";
                         break;
                     case "HTTP_ERR_DISP_DOC_2001":
                         _idLabel = "MES0265";
                         _status = "Dispositivo incompatível detectado. Remova-o";
                         break;
                     case "HTTP_ERR_DISP_DOC_2002":
                         _idLabel = "MES0266";
                         _status = "Hub USB incompatível está conectado. Remova-o";
                         break;
                     case "HTTP_ERR_DISP_DOC_2100":
                     case "HTTP_ERR_DISP_DOC_2101":
                     case "HTTP_ERR_DISP_DOC_2100_ETC":
                         _idLabel = "MES0381";
                         _status = "O tamanho do papel colocado é diferente do tamanho da página nas configurações de impressão. Verifique tamanho do papel colocado";
                         break;
                    case "HTTP_ERR_DISP_DOC_2110":
                         _idLabel = "MES0574";
                         _status = "O tamanho ou o tipo do papel colocado é diferente das configurações de impressão. Verifique o papel colocado. Selecione [OK] na impressora, verifique o painel de controle e siga as instruções";
                         break;
                    case "HTTP_ERR_DISP_DOC_2500":
                         _idLabel = "MES0267";
                         _status = "Falha no alinhamento automático da cabeça. Refaça a operação. Consulte o manual";
                         break;

                    case "HTTP_ERR_DISP_DOC_ETC":
                         _idLabel = "MES0268";
                         _status = "Erro de operador";
                         break;
                    

                 //Erros específico scan
                     case "HTTP_ERR_DISP_DOC_2801":
                         _idLabel = "MES0388";
                         _status = "Documento no ADF";
                        break;

                     case "HTTP_ERR_DISP_DOC_2802":                        
                        _idLabel = "MES0389";
                        _status = "Nenhum documento no ADF";
                        break;
                //Erros diversos Scan
                     case "HTTP_ERR_DISP_DWS_ETC":
                         _idLabel = "MES0377";
                         _status = "Verifique a impressora";
                        break;
                    case "HTTP_ERR_DISP_OTHER":
                         _idLabel = "MES0282";
                         _status = "Ocorreu um erro";
                         break;
                // Unlisted codes clear the label and leave _status empty, which triggers the nivel
                // fallback below.
                default:
                     _idLabel = "";
                    break;

            }
            //Obtem status
            trace.Write("Obtendo os status...");
            
            // This may log the caller's incoming value when BST_STATE was absent from the page.
            trace.Write("[NIVEL]: " + nivel.ToString());
            trace.Write("[STATUS]: " + _status);
            // With no mapped message, status becomes the enum name of nivel; e.g. BST_STATE 3 with
            // an unknown ERR_DISP_STATE yields "Warning". If BST_STATE was also missing, the
            // caller's incoming nivel is named.
            if (_status.Trim() != "")
            {
                status = _status;
            }
            else           
            {
                 status =  nivel.ToString();
            }
           
            return true;

        }

        #endregion
        #endregion
    }    
}
