/*
 * Reads page counters from a network printer over SNMP and, for one device family, also reads
 * supply levels. Each class implements IRicohCounterBehavior with its own fixed set of OIDs. Every
 * value is fetched with Snmp.ReadOID, parsed with Int32.TryParse and stored in a Counter tagged
 * with a CounterType. CounterType37 also builds a Supply list by combining one SNMP read with a
 * scrape of the device's supply web page over HTTP. Constructors only store the address and
 * community, so every list call does fresh network reads and keeps nothing between calls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl
{
/// <summary>
/// Serves both the counter and the supply interfaces. Both methods query the same device through
/// the fields set in the constructor.
/// </summary>
public class CounterType37 : IRicohCounterBehavior, EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.RicohModelsRules.IRicohSupplyBehavior
    {
        /// <summary>
        /// Device host. It is the target of every SNMP read and the host part of the supply page
        /// URL built in GetSuppliesList.
        /// </summary>
        private string _ipAddress = "";
        private bool _isColor = false;
        /// <summary>
        /// SNMP community string, passed unchanged to every Snmp.ReadOID call in this class.
        /// </summary>
        private string _community = "";

        /// <summary>
        /// Only stores its arguments. No network access happens until one of the list methods is
        /// called.
        /// </summary>
        public CounterType37(string ip, bool isColor, string snmpCommunity)
        {
            _ipAddress = ip;
            _isColor = isColor;
            _community = snmpCommunity;
        }

        /// <summary>
        /// Builds up to four counters in this order: General, Print, Copy and Scan. A counter is
        /// left out when its Total is not above zero, so the list is empty if no read yields a
        /// positive number.
        /// </summary>
        public List<Counter> GetCountersList()
        {
            List<Counter> countersList = new List<Counter>();
            int totalCount = 0;
            bool thisSuccess = false;
            Counter counter = new Counter(CounterType.General);

            // Int32.TryParse returns false for a null, empty or non-numeric reply. Total is then
            // left as the Counter constructor set it rather than overwritten.
            thisSuccess = Int32.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.2.1.43.10.2.1.4.1.1"), out totalCount);

            if (thisSuccess) counter.Total = totalCount;

            // General, Print and Copy are reported as entirely monochrome. Mono copies Total
            // whether or not the read succeeded.
            counter.Mono = counter.Total;

            if (counter.Total > 0) countersList.Add(counter);

            // Reusing the variable is safe because the previous Counter is already in the list or
            // dropped, and each type gets a fresh object.
            counter = new Counter(CounterType.Print);

            thisSuccess = Int32.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.1"), out totalCount);

            if (thisSuccess) counter.Total = totalCount;

            counter.Mono = counter.Total;

            if (counter.Total > 0) countersList.Add(counter);

            counter = new Counter(CounterType.Copy);

            thisSuccess = Int32.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.2"), out totalCount);

            if (thisSuccess) counter.Total = totalCount;

            counter.Mono = counter.Total;

            if (counter.Total > 0) countersList.Add(counter);

            counter = new Counter(CounterType.Scan);

            // Scan reverses the pattern used above: two reads fill Color and Mono, and Total is
            // their sum. For example, 40 colour and 160 mono scans give a Total of 200.
            thisSuccess = Int32.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.24"), out totalCount);
            if (thisSuccess) counter.Color = totalCount;

            thisSuccess = Int32.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.28"), out totalCount);
            if (thisSuccess) counter.Mono = totalCount;

            counter.Total = counter.Color + counter.Mono;

            if (counter.Total > 0) countersList.Add(counter);

            return countersList;
        }




        /// <summary>
        /// Monta a lista de objetos Supply a partir do html retornado.
        /// Referente a MPC2004Exsp
        /// </summary>
        /// <returns></returns>
        public List<Supply> GetSuppliesList()
        {


            //---CONFIGURACAO DE TRACE
            EVDEFEN.Commons.SettingsMFPM.Settings_MFPM settingsMFPM = EVDEFEN.Commons.SettingsMFPM.Settings_MFPM.Instance;
            // The trace writer is opened per routine. It logs the raw toner reply and the computed
            // levels, so a failed parse can be traced to its input.
            string localFolderTrace = settingsMFPM.TraceFolder;

            EVDEFEN.Commons.Core.TraceControl.Trace objTraceManager = EVDEFEN.Commons.Core.TraceControl.TraceManager.GetInstance(localFolderTrace, "Ricoh Type37 - GetSuppliesList");
            objTraceManager.Write("[Inicio]");
            //-------------------------


            List<Supply> listSuppliesCebolinha = new List<Supply>();


            // The URL is built only after the SNMP toner read, so a toner failure stops the method
            // before any HTTP request.
            string url = "";

            //Variáveis para leitura da página HTML
            string keyEvdefenManutencao = "";
            // The levels start at 0 and stay 0 when the page never holds the expected markers. The
            // drum, fuser and feeding entries then report 0.
            int nivelTambor = 0;
            int nivelEvdefenManutencao = 0;
            int nivelToner = 0;

            //1 - Nível do Toner
            string valueGet = Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.367.3.2.1.2.24.1.1.5.1");
            objTraceManager.Write("[valorOID]: " + valueGet);
            // Convert.ToInt16 throws FormatException for non-numeric text and OverflowException
            // above 32767. Either exception ends the whole method before the web page is read.
            nivelToner = Convert.ToInt16(valueGet);
            objTraceManager.Write("[NIVEL]: " + nivelToner.ToString());

            //VERIFICA NIVEL DO TAMBOR E KTIMANUTENCAO
            url = @"http://" + _ipAddress + "/web/guest/br/webprinter/supply.cgi";

            Uri myUri = new Uri(url);

            WebRequest myWebRequest = WebRequest.Create(myUri);

            myWebRequest.Method = "GET";

            // GetResponse blocks until the device answers. It throws WebException on connection or
            // HTTP errors, and that exception propagates to the caller.
            WebResponse myWebResponse = myWebRequest.GetResponse();
            Stream myStream = myWebResponse.GetResponseStream();

            StreamReader oRead = new StreamReader(myStream);


            // Holds the parser's state. Markers are appended as sections of the page are passed,
            // and the code tests how many times each marker appears instead of using separate
            // flags. The markers come in this order: supply_property with #toner, a second #toner
            // once the drum label is seen, #start_tambor, #end_tambor, then #evdefen_manutencao.
            List<string> listKeysWords = new List<string>();


            // Set to the number of supply_property markers, which is 1 once the first section has
            // been found. The drum branch needs it to be 1.
            int positionTambor = 0;

            // Reads the page one line at a time. The loop ends at end of stream, or at the break
            // once the maintenance level has been parsed.
            while (oRead.EndOfStream == false)
            {
                string stringHTML = oRead.ReadLine();
                // --EVDEFEN Manutenção--

                //Primeiro filtro que inicia a primeira chave
                if (stringHTML.Contains("supply_property") && listKeysWords.Contains("supply_property") == false)
                {
                    listKeysWords.Add("supply_property");
                    listKeysWords.Add("#toner");
                    continue;
                }

                // -- TONER ---
                //Para pegar o nivel de tambor
                // Adiciona a segunda chave quando encontrar Tambor No texto
                if (listKeysWords.Where(c => c == "#toner").ToList().Count == 1 && stringHTML.Contains("Unidade de tambor"))
                {
                    positionTambor = listKeysWords.Where(c => c == "supply_property").ToList().Count;
                    listKeysWords.Add("#toner");
                }
                //*Parser o ultimo tr depois do primeiro filtro para encontrar o nivel de tambor
                if (stringHTML.Contains("supply_property") && positionTambor == 1 ||
                    (listKeysWords.Where(c => c == "#start_tambor").ToList().Count == 1 && listKeysWords.Where(c => c == "#end_tambor").ToList().Count == 0))
                {
                    if (listKeysWords.Where(c => c == "#start_tambor").ToList().Count == 0)
                    {
                        listKeysWords.Add("#start_tambor");
                    }

                    // A level bar is recognised as a line holding a table cell, the word center
                    // and an image tag. Its width attribute carries the level.
                    if (stringHTML.Contains("<td") && stringHTML.Contains("center") && stringHTML.Contains("<img"))
                    {
                        string[] arrayString = stringHTML.Split('<');
                        if (arrayString.Length > 0)
                        {
                            // Index 2 of the '<' split and index 4 of the space split must both
                            // exist, so the line needs at least two '<' and the image tag at least
                            // four spaces. Example: for <td align="center"><img src="b.gif" alt=""
                            // height="10" width="80"></td>, segment 2 is the img tag and its fifth
                            // word is width="80">.
                            string[] arrayBarraLevel = arrayString[2].Split(' ');
                            string paidLevel = arrayBarraLevel[4];

                            // After width= is removed, the word from the example is "80">.
                            // Substring(1, Length - 3) then drops the leading quote and the last
                            // two characters, leaving 80.
                            paidLevel = paidLevel.Replace("width=", "").Replace("></td>", "");
                            paidLevel = paidLevel.Substring(1, paidLevel.Length - 3);

                            nivelTambor = Convert.ToInt16(paidLevel);
                            // Adding #end_tambor makes the second half of the drum condition
                            // false. The continue stops this same bar line from also being read as
                            // the maintenance bar.
                            listKeysWords.Add("#end_tambor");
                            continue;
                        }
                    }
                }

                // The maintenance search starts on the line after the drum level is found. It runs
                // only once, because "#evdefen_manutencao" is added just after.
                if (listKeysWords.Where(c => c == "#end_tambor").ToList().Count == 1 && listKeysWords.Where(c => c == "#evdefen_manutencao").ToList().Count == 0)
                {
                    positionTambor = listKeysWords.Where(c => c == "supply_property").ToList().Count;
                    listKeysWords.Add("#evdefen_manutencao");
                }

                //* Parser para pegar o nivel do evdefen manutencao
                if (listKeysWords.Where(c => c == "#evdefen_manutencao").ToList().Count == 1)
                {
                    // The first bar line found from here on is taken as the maintenance level,
                    // using the same width parsing as the drum. The break stops reading, so later
                    // bars on the page are ignored.
                    if (stringHTML.Contains("<td") && stringHTML.Contains("center") && stringHTML.Contains("<img"))
                    {
                        string[] arrayString = stringHTML.Split('<');
                        if (arrayString.Length > 0)
                        {
                            string[] arrayBarraLevel = arrayString[2].Split(' ');
                            string paidLevel = arrayBarraLevel[4];

                            paidLevel = paidLevel.Replace("width=", "").Replace("></td>", "");
                            paidLevel = paidLevel.Substring(1, paidLevel.Length - 3);

                            nivelEvdefenManutencao = Convert.ToInt16(paidLevel);
                            break;
                        }
                    }
                }
            }


            // Closing the StreamReader also closes the response stream underneath it.
            oRead.Close();

            if (nivelTambor > 0)
            {
                // Bar widths are divided by 1.6 to become percentages, so a width of 160 gives 100
                // and 80 gives 50. Convert.ToInt32 rounds the double to the nearest integer, with
                // ties going to the even value.
                nivelTambor = Convert.ToInt32(nivelTambor / 1.6);
            }

            if (nivelEvdefenManutencao > 0)
            {
                nivelEvdefenManutencao = Convert.ToInt32(nivelEvdefenManutencao / 1.6);
            }

            objTraceManager.Write("[nivelTambor]: " + nivelTambor.ToString());
            objTraceManager.Write("[nivelEvdefenManutencao]: " + nivelEvdefenManutencao.ToString());


            //Preenche o objeto do toner
            Supply supplySupply = new Supply();
            supplySupply.Description = "black";
            supplySupply.ColorantValue = EVDEFEN.Commons.Core.EnumsControl.Enum_TonerTypes.Black;
            // MaxCapacity is a fixed 3000 and is not read from the device. Level holds the raw
            // SNMP toner value and Percent copies it, so the reply is used as a percentage as it
            // stands.
            supplySupply.MaxCapacity = 3000;
            supplySupply.Unit = Supply.SupplyUnit.sckNone;
            supplySupply.Type = Supply.SupplyType.sckTonerCartridge;
            supplySupply.Level = nivelToner;
            supplySupply.Percent = supplySupply.Level;
            supplySupply.ColorantIndex = 1;
            supplySupply.DateTimeRead = DateTime.Now;

            //Adiciona o objeto do toner
            listSuppliesCebolinha.Add(supplySupply);

            // The drum, fuser and feeding entries set only description, type, percent and read
            // time. Their other Supply fields keep whatever the Supply constructor gives them.
            supplySupply = new Supply();
            supplySupply.Description = "drum unity";
            supplySupply.Type = Supply.SupplyType.sckPrintCartridge;
            supplySupply.Percent = nivelTambor;
            supplySupply.DateTimeRead = DateTime.Now;


            listSuppliesCebolinha.Add(supplySupply);


            supplySupply = new Supply();

            supplySupply.Description = "fusor";
            supplySupply.Type = Supply.SupplyType.sckFuser;
            // The fuser and paper feeding entries both report the single maintenance level parsed
            // from the page.
            supplySupply.Percent = nivelEvdefenManutencao;
            supplySupply.DateTimeRead = DateTime.Now;

            listSuppliesCebolinha.Add(supplySupply);


            supplySupply = new Supply();

            supplySupply.Description = "paper feeding";
            supplySupply.Type = Supply.SupplyType.sckDeveloper;
            supplySupply.Percent = nivelEvdefenManutencao;
            supplySupply.DateTimeRead = DateTime.Now;

            listSuppliesCebolinha.Add(supplySupply);

            return listSuppliesCebolinha;
        }
    }

    /// <summary>
    /// Builds General, Print and Duplex counters. Only Print is split into mono and colour.
    /// </summary>
    public class CounterMPC306Z : IRicohCounterBehavior
    {
        private string _ipAddress = "";
        private bool _isColor = false;
        private string _community = "";

        public CounterMPC306Z(string ip, bool isColor, string snmpCommunity)
        {
            _ipAddress = ip;
            _isColor = isColor;
            _community = snmpCommunity;
        }

        /// <summary>
        /// Each counter is added only when its Total is above zero, so the list holds zero to three
        /// items, in the order General, Print, Duplex.
        /// </summary>
        public List<Counter> GetCountersList()
        {
            List<Counter> countersList = new List<Counter>();
            int totalCount = 0;
            bool thisSuccess = false;
            Counter counter = new Counter(CounterType.General);

            // General is read here from the .19.5.1.9 table entry ending in 12, not from the
            // .1.3.6.1.2.1.43 OID that most other classes here use.
            thisSuccess = Int32.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.12"), out totalCount);
            if (thisSuccess) counter.Total = totalCount;

            if (counter.Total > 0) countersList.Add(counter);
            counter = new Counter(CounterType.Print);

            thisSuccess = Int32.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.2"), out totalCount);
            if (thisSuccess) counter.Total = totalCount;

            // Color is derived, not read: it is Total minus Mono. For example, 1000 printed with
            // 700 mono gives Color 300. If the Total read failed, the subtraction uses whatever
            // Total the Counter started with.
            thisSuccess = Int32.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.3"), out totalCount);
            if (thisSuccess) {
                counter.Mono = totalCount;
                counter.Color = counter.Total - counter.Mono;
            }

            if (counter.Total > 0) countersList.Add(counter);

            counter = new Counter(CounterType.Duplex);

            thisSuccess = Int32.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.5"), out totalCount);
            if (thisSuccess) counter.Total = totalCount;

            if (counter.Total > 0) countersList.Add(counter);

            return countersList;
        }
    }

    /// <summary>
    /// Reads the same three counters, with the same Print split, as CounterMPC306Z. The only
    /// difference is that General is read from .1.3.6.1.2.1.43.10.2.1.4.1.1.
    /// </summary>
    public class CounterType4 : IRicohCounterBehavior
    {
        private string _ipAddress = "";
        private bool _isColor = false;
        private string _community = "";

        public CounterType4(string ip, bool isColor, string snmpCommunity)
        {
            _ipAddress = ip;
            _isColor = isColor;
            _community = snmpCommunity;
        }

        public List<Counter> GetCountersList()
        {
            List<Counter> countersList = new List<Counter>();
            int totalCount = 0;
            bool thisSuccess = false;
            Counter counter = new Counter(CounterType.General);

            // The zero filter below means a device that does not answer this OID yields no General
            // entry at all.
            thisSuccess = Int32.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.2.1.43.10.2.1.4.1.1"), out totalCount);
            if (thisSuccess) counter.Total = totalCount;

            if (counter.Total > 0) countersList.Add(counter);

            counter = new Counter(CounterType.Print);

            thisSuccess = Int32.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.2"), out totalCount);
            if (thisSuccess) counter.Total = totalCount;

            thisSuccess = Int32.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.3"), out totalCount);
            if (thisSuccess)
            {
                counter.Mono = totalCount;
                counter.Color = counter.Total - counter.Mono;
            }

            if (counter.Total > 0) countersList.Add(counter);

            counter = new Counter(CounterType.Duplex);

            thisSuccess = Int32.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.5"), out totalCount);
            if (thisSuccess) counter.Total = totalCount;

            if (counter.Total > 0) countersList.Add(counter);

            return countersList;
        }
    }

    /// <summary>
    /// Builds General, Print, Copy and FaxReceived counters. The Print and Copy totals come from
    /// scalar OIDs ending in .0, while their mono parts come from the .19.5.1.9 table, and Color is
    /// the difference.
    /// </summary>
    public class CounterType5 : IRicohCounterBehavior
    {
        private string _ipAddress = "";
        private bool _isColor = false;
        private string _community = "";

        public CounterType5(string ip, bool isColor, string snmpCommunity)
        {
            _ipAddress = ip;
            _isColor = isColor;
            _community = snmpCommunity;
        }

        public List<Counter> GetCountersList()
        {
            List<Counter> countersList = new List<Counter>();
            int totalCount = 0;
            bool thisSuccess = false;
            Counter counter = new Counter(CounterType.General);

            thisSuccess = Int32.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.2.1.43.10.2.1.4.1.1"), out totalCount);
            if (thisSuccess) counter.Total = totalCount;

            if (counter.Total > 0) countersList.Add(counter);

            counter = new Counter(CounterType.Print);

            thisSuccess = Int32.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.367.3.2.1.2.19.2.0"), out totalCount);
            if (thisSuccess) counter.Total = totalCount;

            // Total must already be set when this block runs, because Color = Total - Mono reads
            // it.
            thisSuccess = Int32.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.9"), out totalCount);
            if (thisSuccess)
            {
                counter.Mono = totalCount;
                counter.Color = counter.Total - counter.Mono;
            }

            if (counter.Total > 0) countersList.Add(counter);

            counter = new Counter(CounterType.Copy);

            // Copy follows the same pattern as Print: a scalar total, a table mono value and a
            // computed Color. For example, 900 copies with 850 mono give Color 50.
            thisSuccess = Int32.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.367.3.2.1.2.19.4.0"), out totalCount);
            if (thisSuccess) counter.Total = totalCount;

            thisSuccess = Int32.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.3"), out totalCount);
            if (thisSuccess)
            {
                counter.Mono = totalCount;
                counter.Color = counter.Total - counter.Mono;
            }

            if (counter.Total > 0) countersList.Add(counter);

            counter = new Counter(CounterType.FaxReceived);

            // FaxReceived carries only a Total. Mono and Color are not set.
            thisSuccess = Int32.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.367.3.2.1.2.19.3.0"), out totalCount);
            if (thisSuccess) counter.Total = totalCount;

            if (counter.Total > 0) countersList.Add(counter);

            return countersList;
        }
    }

    /// <summary>
    /// Reads the same four counters as CounterType5, except that the Print total comes from table
    /// entry .9.9 and its mono part from .9.10.
    /// </summary>
    public class CounterType6 : IRicohCounterBehavior
    {
        private string _ipAddress = "";
        private bool _isColor = false;
        private string _community = "";

        public CounterType6(string ip, bool isColor, string snmpCommunity)
        {
            _ipAddress = ip;
            _isColor = isColor;
            _community = snmpCommunity;
        }

        public List<Counter> GetCountersList()
        {
            List<Counter> countersList = new List<Counter>();
            int totalCount = 0;
            bool thisSuccess = false;
            Counter counter = new Counter(CounterType.General);

            thisSuccess = Int32.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.2.1.43.10.2.1.4.1.1"), out totalCount);
            if (thisSuccess) counter.Total = totalCount;

            if (counter.Total > 0) countersList.Add(counter);

            counter = new Counter(CounterType.Print);

            // Here .9.9 is the Print total, while CounterType5 reads the same OID as Print mono.
            // The two classes are not interchangeable for one device.
            thisSuccess = Int32.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.9"), out totalCount);
            if (thisSuccess) counter.Total = totalCount;

            thisSuccess = Int32.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.10"), out totalCount);
            if (thisSuccess)
            {
                counter.Mono = totalCount;
                counter.Color = counter.Total - counter.Mono;
            }

            if (counter.Total > 0) countersList.Add(counter);

            counter = new Counter(CounterType.Copy);

            thisSuccess = Int32.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.367.3.2.1.2.19.4.0"), out totalCount);
            if (thisSuccess) counter.Total = totalCount;

            thisSuccess = Int32.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.3"), out totalCount);
            if (thisSuccess)
            {
                counter.Mono = totalCount;
                counter.Color = counter.Total - counter.Mono;
            }

            if (counter.Total > 0) countersList.Add(counter);

            counter = new Counter(CounterType.FaxReceived);

            thisSuccess = Int32.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.367.3.2.1.2.19.3.0"), out totalCount);
            if (thisSuccess) counter.Total = totalCount;

            if (counter.Total > 0) countersList.Add(counter);

            return countersList;
        }
    }

    /// <summary>
    /// Builds General, Print and Duplex counters, with both General and Print split into mono and
    /// colour.
    /// </summary>
    public class CounterType7 : IRicohCounterBehavior
    {
        private string _ipAddress = "";
        private bool _isColor = false;
        private string _community = "";

        public CounterType7(string ip, bool isColor, string snmpCommunity)
        {
            _ipAddress = ip;
            _isColor = isColor;
            _community = snmpCommunity;
        }

        public List<Counter> GetCountersList()
        {
            List<Counter> countersList = new List<Counter>();
            int totalCount = 0;
            bool thisSuccess = false;
            Counter counter = new Counter(CounterType.General);

            thisSuccess = Int32.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.2.1.43.10.2.1.4.1.1"), out totalCount);
            if (thisSuccess) counter.Total = totalCount;

            // General is split here, unlike in most classes. Total comes from the device-wide OID,
            // Mono from .9.2, and Color is the difference, e.g. 5000 - 3200 = 1800.
            thisSuccess = Int32.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.2"), out totalCount);
            if (thisSuccess)
            {
                counter.Mono = totalCount;
                counter.Color = counter.Total - counter.Mono;
            }

            if (counter.Total > 0) countersList.Add(counter);

            counter = new Counter(CounterType.Print);

            // The Print total is read from .9.5 and its mono part from .9.6, with Color again
            // taken as the difference.
            thisSuccess = Int32.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.5"), out totalCount);
            if (thisSuccess) counter.Total = totalCount;

            thisSuccess = Int32.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.6"), out totalCount);
            if (thisSuccess)
            {
                counter.Mono = totalCount;
                counter.Color = counter.Total - counter.Mono;
            }

            if (counter.Total > 0) countersList.Add(counter);

            counter = new Counter(CounterType.Duplex);

            // Duplex is read from .9.15 and carries only a Total.
            thisSuccess = Int32.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.15"), out totalCount);
            if (thisSuccess) counter.Total = totalCount;

            if (counter.Total > 0) countersList.Add(counter);

            return countersList;
        }
    }

    /// <summary>
    /// Returns exactly two counters, General and Print, both reported as entirely mono.
    /// </summary>
    public class CounterType8 : IRicohCounterBehavior
    {
        private string _ipAddress = "";
        private bool _isColor = false;
        private string _community = "";

        public CounterType8(string ip, bool isColor, string snmpCommunity)
        {
            _ipAddress = ip;
            _isColor = isColor;
            _community = snmpCommunity;
        }

        public List<Counter> GetCountersList()
        {
            List<Counter> countersList = new List<Counter>();
            int totalCount = 0;
            bool thisSuccess = false;
            Counter counter = new Counter(CounterType.General);

            thisSuccess = Int32.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.2.1.43.10.2.1.4.1.1"), out totalCount);
            if (thisSuccess) counter.Total = totalCount;
            counter.Mono = counter.Total;

            // Unlike most classes here, there is no zero filter. Both counters are added even when
            // Total is zero or the read failed.
            countersList.Add(counter);

            counter = new Counter(CounterType.Print);

            thisSuccess = Int32.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.2"), out totalCount);
            if (thisSuccess) counter.Total = totalCount;
            counter.Mono = counter.Total;

            countersList.Add(counter);

            return countersList;
        }
    }

    /// <summary>
    /// Reports only a General counter, assembled from two separate colour reads.
    /// </summary>
    public class RicohMPC4504 : IRicohCounterBehavior
    {
        private string _ipAddress = "";
        private bool _isColor = false;
        private string _community = "";

        public RicohMPC4504(string ip, bool isColor, string snmpCommunity)
        {
            _ipAddress = ip;
            _isColor = isColor;
            _community = snmpCommunity;
        }

        public List<Counter> GetCountersList()
        {
            List<Counter> countersList = new List<Counter>();
            int totalCount = 0;
            bool thisSuccess = false;
            Counter counter = new Counter(CounterType.General);

            thisSuccess = Int32.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.22"), out totalCount);
            if (thisSuccess) counter.Mono = totalCount;

            thisSuccess = Int32.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.21"), out totalCount);
            if (thisSuccess)
            {
                counter.Color = totalCount;
            }

            // Total is assigned only here, as the sum: 500 mono and 120 colour give 620. If
            // neither part is above zero, no counter is added and the list comes back empty.
            if (counter.Mono > 0 || counter.Color > 0)
            {
                counter.Total = counter.Mono + counter.Color;
                countersList.Add(counter);
            }

            return countersList;
        }
    }

    /// <summary>
    /// Returns six counters in a fixed order: General, Print, Copy, FaxReceived, A3 and Duplex.
    /// There is no zero filter, so a failed read still appears as a counter holding its initial
    /// values.
    /// </summary>
    public class CounterType9 : IRicohCounterBehavior
    {
        private string _ipAddress = "";
        private bool _isColor = false;
        private string _community = "";

        public CounterType9(string ip, bool isColor, string snmpCommunity)
        {
            _ipAddress = ip;
            _isColor = isColor;
            _community = snmpCommunity;
        }

        public List<Counter> GetCountersList()
        {
            List<Counter> countersList = new List<Counter>();
            int totalCount = 0;
            bool thisSuccess = false;
            Counter counter = new Counter(CounterType.General);

            thisSuccess = Int32.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.2.1.43.10.2.1.4.1.1"), out totalCount);
            if (thisSuccess) counter.Total = totalCount;

            // General mono is read from the .19.1.14 branch, not from the .19.5.1.9 table used by
            // the other reads in this class.
            thisSuccess = Int32.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.367.3.2.1.2.19.1.14"), out totalCount);
            if (thisSuccess)
            {
                counter.Mono = totalCount;
                counter.Color = counter.Total - counter.Mono;
            }

            countersList.Add(counter);

            counter = new Counter(CounterType.Print);

            thisSuccess = Int32.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.8"), out totalCount);
            if (thisSuccess) counter.Total = totalCount;

            thisSuccess = Int32.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.9"), out totalCount);
            if (thisSuccess)
            {
                counter.Mono = totalCount;
                counter.Color = counter.Total - counter.Mono;
            }

            countersList.Add(counter);

            counter = new Counter(CounterType.Copy);

            thisSuccess = Int32.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.367.3.2.1.2.19.4.0"), out totalCount);
            if (thisSuccess) counter.Total = totalCount;

            thisSuccess = Int32.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.3"), out totalCount);
            if (thisSuccess)
            {
                counter.Mono = totalCount;
                counter.Color = counter.Total - counter.Mono;
            }

            countersList.Add(counter);

            counter = new Counter(CounterType.FaxReceived);

            thisSuccess = Int32.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.367.3.2.1.2.19.3.0"), out totalCount);
            if (thisSuccess) counter.Total = totalCount;

            countersList.Add(counter);

            // A3 and Duplex carry only a Total, read from table entries .9.39 and .9.40.
            counter = new Counter(CounterType.A3);

            thisSuccess = Int32.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.39"), out totalCount);
            if (thisSuccess) counter.Total = totalCount;

            countersList.Add(counter);

            counter = new Counter(CounterType.Duplex);

            thisSuccess = Int32.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.40"), out totalCount);
            if (thisSuccess) counter.Total = totalCount;

            countersList.Add(counter);

            return countersList;
        }
    }

    /// <summary>
    /// Builds up to four all-mono counters: General, Copy, Print and Scan. Each is dropped when its
    /// Total is not above zero.
    /// </summary>
    public class general : IRicohCounterBehavior
    {
        private string _ipAddress = "";
        private bool _isColor = false;
        private string _community = "";

        public general(string ip, bool isColor, string snmpCommunity)
        {
            _ipAddress = ip;
            _isColor = isColor;
            _community = snmpCommunity;
        }

        public List<Counter> GetCountersList()
        {
            List<Counter> countersList = new List<Counter>();
            int totalCount = 0;
            bool thisSuccess = false;
            Counter counter = new Counter(CounterType.General);

            thisSuccess = Int32.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.2.1.43.10.2.1.4.1.1"), out totalCount);
            if (thisSuccess) counter.Total = totalCount;
            counter.Mono = counter.Total;

            if (counter.Total > 0) countersList.Add(counter);

            counter = new Counter(CounterType.Copy);

            thisSuccess = Int32.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.3"), out totalCount);
            if (thisSuccess) counter.Total = totalCount;
            counter.Mono = counter.Total;

            if (counter.Total > 0) countersList.Add(counter);

            counter = new Counter(CounterType.Print);

            thisSuccess = Int32.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.5"), out totalCount);
            if (thisSuccess) counter.Total = totalCount;
            counter.Mono = counter.Total;

            if (counter.Total > 0) countersList.Add(counter);

            counter = new Counter(CounterType.Scan);

            // Scan takes a single total here and copies it to Mono, unlike CounterType37, which
            // sums separate colour and mono scan reads.
            thisSuccess = Int32.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.10"), out totalCount);
            if (thisSuccess) counter.Total = totalCount;
            counter.Mono = counter.Total;

            if (counter.Total > 0) countersList.Add(counter);

            return countersList;
        }
    }

    /// <summary>
    /// Reads the same four counters, with the same Copy, Print and Scan OIDs, as general. Only the
    /// General total differs: it is read from table entry .9.1.
    /// </summary>
    public class RicohPlotter : IRicohCounterBehavior
    {
        private string _ipAddress = "";
        private bool _isColor = false;
        private string _community = "";

        public RicohPlotter(string ip, bool isColor, string snmpCommunity)
        {
            _ipAddress = ip;
            _isColor = isColor;
            _community = snmpCommunity;
        }

        public List<Counter> GetCountersList()
        {
            List<Counter> countersList = new List<Counter>();
            int totalCount = 0;
            bool thisSuccess = false;
            Counter counter = new Counter(CounterType.General);

            // Mono copies Total after the parse, so a failed read leaves both at the Counter's
            // initial value, and the zero filter below then decides whether it is listed.
            thisSuccess = Int32.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.1"), out totalCount);
            if (thisSuccess) counter.Total = totalCount;
            counter.Mono = counter.Total;

            if (counter.Total > 0) countersList.Add(counter);

            counter = new Counter(CounterType.Copy);

            thisSuccess = Int32.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.3"), out totalCount);
            if (thisSuccess) counter.Total = totalCount;
            counter.Mono = counter.Total;

            if (counter.Total > 0) countersList.Add(counter);

            counter = new Counter(CounterType.Print);

            thisSuccess = Int32.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.5"), out totalCount);
            if (thisSuccess) counter.Total = totalCount;
            counter.Mono = counter.Total;

            if (counter.Total > 0) countersList.Add(counter);

            counter = new Counter(CounterType.Scan);

            thisSuccess = Int32.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.10"), out totalCount);
            if (thisSuccess) counter.Total = totalCount;
            counter.Mono = counter.Total;

            if (counter.Total > 0) countersList.Add(counter);

            return countersList;
        }
    }
}
