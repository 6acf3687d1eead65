/*
 * Reads a Canon device's counters, serial number, MAC address and supplies, mostly over SNMP with
 * the stored community. When SNMP gives no serial, it loads the device's web pages instead.
 * GetDeviceHTML and GetCountersHTML each load the pages on the default port and then on port 8080.
 * They use WinForms browser controls on STA worker threads, one thread after the other, and block
 * on a shared AutoResetEvent that each worker sets when it is done. The loaded HTML is kept in
 * four fields, which the parsing methods read afterwards. Model, supplies and error reporting go
 * through the owning Canon object, whose FeedBack text collects error lines.
 */
using EVDEFEN.Commons.Core.EnumsControl;
using EVDEFEN.Commons.Core.TraceControl;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl
{
    /// <summary>
    /// A default Canon printer model for counter reading
    /// </summary>
    /// <seealso cref="EVDEFEN.MFPM.PrintersControl.SNMPControl.IDeviceModel" />
    public partial class CanonModelDefault : IDeviceModel
    {
        #region ..:: Atributos ::..
        /// <summary>
        /// Filled by GetDeviceHTML_Normal from dinfo.cgi on the default port; it is reset to empty
        /// first, so a failed load leaves an empty string.
        /// </summary>
        private string _device_NormalHTML;
        /// <summary>
        /// Same page from port 8080; GetSerialNumber uses this text instead of the normal one when
        /// it contains "Serial Number".
        /// </summary>
        private string _device_FieryHTML;
        /// <summary>
        /// Filled from dcounter.cgi on the default port; GetSeparatedCounter2 uses the port 8080
        /// copy instead when that copy contains "function write_value".
        /// </summary>
        private string _counters_NormalHTML;
        private string _counters_FieryHTML;
        /// <summary>
        /// Created lazily inside the lock. Each worker thread calls Set after its try/catch, so the
        /// caller's WaitOne is released even when the page load threw.
        /// </summary>
        private AutoResetEvent _autoEvent = null;
        /// <summary>
        /// The Canon object that has this default model
        /// </summary>
        public Canon Canon
        {
            // Returns the same object as the canon field that the other methods use directly.
            get { return canon; }
            set { canon = value; }
        }
        /// <summary>
        /// Used for SNMP targets, for page URLs and as the lock object that serializes page
        /// loading.
        /// </summary>
        private string _ip = "";
        private Trace trace = null;
        private Canon canon = null;
        /// <summary>
        /// Passed to every SNMP read in this class.
        /// </summary>
        private string community = "";
        #endregion

        #region ..:: Construtores ::..
        /// <summary>
        /// Initializes a new instance of the <see cref="CanonModelDefault" /> class.
        /// </summary>
        /// <param name="ip">The IP of machine.</param>
        /// <param name="community">The community SNMP.</param>
        /// <param name="trace">The trace.</param>
        /// <param name="canon">The canon object.</param>
        public CanonModelDefault(string ip, string community, Trace trace, Canon canon)
        {
            _ip = ip;
            this.trace = trace;
            this.canon = canon;
            this.community = community;
        }
        #endregion

        #region ..:: Métodos Públicos ::..

        /// <summary>
        /// Get the count of all printer paper counters
        /// </summary>
        /// <returns></returns>
        public List<Counter> GetCountersList()
        {
            //Declarações
            List<Counter> contadores = new List<Counter>(); //Contém contadores apresentados no index.html de algumas impressoras Canon
            // TryParse sets this to 0 when it fails, so it never carries a previous counter's
            // value into the next read.
            int numero = 0; //Contador numérico de um contador específico
            bool naoNulo = false; //Verifica se o retornado não é nulo apenas
            // A fresh Counter is created before each of the four reads, so only one OID's value is
            // ever held in it.
            Counter contador = new Counter(CounterType.General);//Contador específico tratado por possibilidades

            //Mostra o contador de todas as impressoras Canon, mas algumas marcam zero nesse contador de acordo com a OID .1.3.6.1.2.1.43.10.2.1.4.1.1
            naoNulo = Int32.TryParse(Snmp.ReadOID(_ip, community, ".1.3.6.1.2.1.43.10.2.1.4.1.1"), out numero);
            // If the reply doesn't parse, Total keeps the value the new Counter starts with.
            if (naoNulo) contador.Total = numero;
            // Only positive totals are returned. For example, a reply of "15230" adds a counter
            // with Total 15230, while a reply of "0" adds a line with the managed thread id to
            // canon.FeedBack instead.
            if (contador.Total > 0) contadores.Add(contador);
            else canon.FeedBack += "\r\nThread ID = " + Thread.CurrentThread.ManagedThreadId + ". Erro ao pegar contador geral da Canon.";

            //Mostra total de papel A3 e maiores
            contador = new Counter(CounterType.A3AndBiggerSizes);
            // Same parse-then-filter pattern as the general counter, so a zero or unparsable
            // reading is left out of the list rather than returned as zero.
            naoNulo = Int32.TryParse(Snmp.ReadOID(_ip, community, ".1.3.6.1.4.1.1602.1.11.1.3.1.4.103"), out numero);
            if (naoNulo) contador.Total = numero;
            if (contador.Total > 0) contadores.Add(contador);
            else canon.FeedBack += "\r\nThread ID = " + Thread.CurrentThread.ManagedThreadId + ". Erro ao pegar contador A3 e maiores da Canon.";

            //Cópias
            contador = new Counter(CounterType.Copy);
            naoNulo = Int32.TryParse(Snmp.ReadOID(_ip, community, ".1.3.6.1.4.1.1602.1.11.1.3.1.4.201"), out numero);
            if (naoNulo) contador.Total = numero;
            if (contador.Total > 0) contadores.Add(contador);
            else canon.FeedBack += "\r\nThread ID = " + Thread.CurrentThread.ManagedThreadId + ". Erro ao pegar contador A3 e maiores da Canon.";

            //Cópias em A3 e maiores
            contador = new Counter(CounterType.A3Copy);
            naoNulo = Int32.TryParse(Snmp.ReadOID(_ip, community, ".1.3.6.1.4.1.1602.1.11.1.3.1.4.203"), out numero);
            if (naoNulo) contador.Total = numero;
            if (contador.Total > 0) contadores.Add(contador);
            else canon.FeedBack += "\r\nThread ID = " + Thread.CurrentThread.ManagedThreadId + ". Erro ao pegar contador A3 e maiores da Canon.";

            // Holds zero to four counters, in the order general, A3 and bigger, copy, A3 copy.
            return contadores;
        }

        /// <summary>
        /// Load model name using snmp, and ProgramFL.cgi if fail
        /// </summary>
        /// <returns></returns>
        public string LoadModel()
        {
            // Goes through the Canon property, so the owning object must have been given before
            // this call.
            return Canon.GetModel();
        }

        /// <summary>
        /// Get the Serial Number of printer by SNMP, and Device.cgi if fail
        /// </summary>
        /// <returns></returns>
        public string GetSerialNumber()
        {
            var serial = string.Empty;
            try
            {
                // SNMP is tried first, and ClearSerialNumber's result decides whether the web
                // fallback runs.
                serial = Snmp.ReadOID(_ip, community, ".1.3.6.1.2.1.43.5.1.1.17.1");
                serial = canon.ClearSerialNumber(serial);

                // Only an empty result loads the pages; this blocks until both the normal and the
                // port 8080 page threads have finished.
                if (string.IsNullOrEmpty(serial))
                {
                    GetDeviceHTML();
                    string htmlDevice = _device_NormalHTML;
                    if (_device_FieryHTML.Contains("Serial Number")) htmlDevice = _device_FieryHTML;
                    // A label that is missing or sits at index 0 fails the check below, so serial
                    // stays empty.
                    int posSerial = htmlDevice.IndexOf("Serial Number");
                    if (posSerial > 0)
                    {
                        // For example, "Serial Number</td><td>ABC123</td></tr>" is cut at "</tr>"
                        // to "Serial Number</td><td>ABC123</td>", then from the first "<td>" to
                        // "<td>ABC123</td>", and removing the tags leaves "ABC123".
                        htmlDevice = htmlDevice.Substring(posSerial, htmlDevice.Length - posSerial);
                        posSerial = htmlDevice.IndexOf("</tr>");
                        htmlDevice = htmlDevice.Substring(0, posSerial);
                        posSerial = htmlDevice.IndexOf("<td>");
                        htmlDevice = htmlDevice.Substring(posSerial, htmlDevice.Length - posSerial);
                        htmlDevice = htmlDevice.Replace("<td>", "");
                        htmlDevice = htmlDevice.Replace("</td>", "");
                        htmlDevice = htmlDevice.Replace("\n", "");
                        htmlDevice = htmlDevice.Trim();

                        serial = htmlDevice;
                    }
                }
                return serial;
            }
            catch
            {
                // Any exception returns what serial held at that point, which is the SNMP value or
                // empty. One case is when no "</tr>" follows the label, because then Substring
                // gets a negative length.
                return serial;
            }
        }

        /// <summary>
        /// Loads both counter pages and keeps the one with the write_value script. It collects each
        /// write_value call, finds the label that the page's case for that call's first argument
        /// writes, and puts the numbers for four labels into local tallies clamped at zero.
        /// </summary>
        public void GetSeparatedCounter2(ref Device device)
        {
            GetCountersHTML();

            int copias = 0;
            int impressoes = 0;
            int digitalizacoes = 0;
            int fax = 0;
            try
            {
                string counters_HTML = _counters_NormalHTML;
                if (_counters_FieryHTML.Contains("function write_value")) counters_HTML = _counters_FieryHTML;
                // Starting at 1, and treating a match at index 0 as the end, means a call at the
                // very start of the page is never collected.
                int posJS = 1;
                List<string> contadoresAchados = new List<string>();
                while (posJS > 0)
                {
                    try
                    {
                        // Collects every write_value(" call, taking the text from the call up to
                        // its first ')'. The loop stops when no further call, or no ')' after it, is found.
                        posJS = counters_HTML.IndexOf("write_value(\"", posJS);
                        if (posJS <= 0) break;
                        int start = posJS;
                        int end = counters_HTML.IndexOf(")", start);
                        if (end < 0) break;
                        int size = end - start;
                        string counter = counters_HTML.Substring(start, size);
                        // Calls whose quoted first argument begins with "0" are skipped.
                        if (!counter.Contains("write_value(\"0")) contadoresAchados.Add(counter);
                        // Resuming at the ')' keeps the same call from being found again.
                        posJS = end;
                    }
                    catch { }
                }
                foreach (string counter in contadoresAchados)
                {
                    try
                    {
                        // For a call text such as write_value("101", 12345 this extracts "101".
                        int start = counter.IndexOf("\"") + 1;
                        int end = counter.IndexOf("\"", start);
                        int size = end - start;
                        string counterNumber = counter.Substring(start, size);

                        // For "101" this looks for case 101: documentXML.write(" and reads up to
                        // "); break; to get a label such as "Total 1". A missing key or terminator
                        // may make Substring throw, and the inner catch then skips only that
                        // counter.
                        string key = "case " + counterNumber + ": documentXML.write(\"";
                        start = counters_HTML.IndexOf(key) + key.Length;
                        end = counters_HTML.IndexOf("\"); break;", start);
                        size = end - start;
                        string counterType = counters_HTML.Substring(start, size).Trim();

                        // Labels other than these four are ignored, and a later call with the same
                        // label overwrites the earlier value.
                        switch (counterType)
                        {
                            case "Total 1":
                                int total1 = GetCounterNumber(counter);
                                copias = total1;
                                break;
                            case "Total (Large)":
                                int totalLarge = GetCounterNumber(counter);
                                impressoes = totalLarge;
                                break;
                            case "Total (Small)":
                                int totalSmall = GetCounterNumber(counter);
                                digitalizacoes = totalSmall;
                                break;
                            case "Scan (Total 1)":
                                int scanTotal1 = GetCounterNumber(counter);
                                fax = scanTotal1;
                                break;
                        }
                    }
                    catch { }
                }
            }
            catch { }

            // GetCounterNumber already returns 0 when parsing fails; this also turns negative
            // numbers such as -3 into 0.
            copias = SetMinZero(copias);
            impressoes = SetMinZero(impressoes);
            digitalizacoes = SetMinZero(digitalizacoes);
            fax = SetMinZero(fax);
        }

        public bool GetIsScan()
        {
            return false;
        }

        public string GetMacAdress()
        {
            try
            {
                return Snmp.ReadOID(_ip, community, ".1.3.6.1.4.1.1602.1.3.1.13.0");
            }
            catch
            {
                return string.Empty;
            }
        }

        public List<Supply> GetSuppliesList()
        {
            List<Supply> listSupply = new List<Supply>();

            try
            {
                listSupply = canon.GetSuppliesList();
                // canon.GetStatusGeneric is tried only when the first source returns an empty
                // list. An exception from either call adds its message to canon.FeedBack and keeps
                // the list last assigned.
                if (listSupply.Count == 0) listSupply = canon.GetStatusGeneric();
            }

            catch (Exception e)
            {
                canon.FeedBack += "\r\nThread ID = " + Thread.CurrentThread.ManagedThreadId +
                    ". Erro ao pegar os suprimentos. Descrição: " + e.Message;
            }
            return listSupply;
        }

        public string GetFirmware()
        {
            return "";
        }

        /// <summary>
        /// Gets a value indicating whether this instance is color.
        /// </summary>
        /// <returns><c>true</c> if this instance is color; otherwise, <c>false</c>.</returns>
        public bool GetIsColor()
        {
            return false;
        }

        public bool GetStatusDevice(ref Enum_AlertsLevels nivel, ref string status)
        {
            // Reports failure without changing nivel or status.
            return false;
        }
        #endregion

        #region ..:: Métodos Privados ::..

        private void GetDeviceHTML()
        {
            // Both fetch methods share _autoEvent and the HTML fields, so the lock keeps two
            // callers for this IP from mixing their page loads.
            lock (_ip)
            {
                if (_autoEvent == null) _autoEvent = new AutoResetEvent(false);

                _autoEvent.Reset();
                // The browser control needs an STA thread. The caller blocks until the normal-port
                // thread sets the event, and only then starts the port 8080 thread, so both fields
                // are filled when this returns.
                Thread thr = new Thread(GetDeviceHTML_Normal);
                thr.SetApartmentState(ApartmentState.STA);
                thr.Start();
                _autoEvent.WaitOne();

                _autoEvent.Reset();
                thr = new Thread(GetDeviceHTML_Fiery);
                thr.SetApartmentState(ApartmentState.STA);
                thr.Start();
                _autoEvent.WaitOne();
                // Leaves the event unsignaled for the next caller.
                _autoEvent.Reset();
            }
        }

        private void GetDeviceHTML_Normal()
        {
            _device_NormalHTML = string.Empty;
            try
            {
                WebBrowser wb = new WebBrowser();
                // The root page is loaded before dinfo.cgi. Application.DoEvents pumps this
                // thread's messages so ReadyState can reach Complete, with a 100 ms sleep between
                // polls.
                wb.Navigate("http://" + _ip);
                while (wb.ReadyState != WebBrowserReadyState.Complete)
                {
                    Application.DoEvents();
                    Thread.Sleep(100);
                }
                wb.Navigate("http://" + _ip + "/dinfo.cgi");
                while (wb.ReadyState != WebBrowserReadyState.Complete)
                {
                    Application.DoEvents();
                    Thread.Sleep(100);
                }

                // Read only after the second page completes; an exception before this leaves the
                // field empty.
                _device_NormalHTML = wb.DocumentText;
                wb.Dispose();
            }
            catch { }
            // Placed after the catch so the waiting caller is released whether or not loading
            // succeeded.
            _autoEvent.Set();
        }

        private void GetDeviceHTML_Fiery()
        {
            _device_FieryHTML = string.Empty;
            try
            {
                WebBrowser wb = new WebBrowser();
                // Same two-step load as the normal variant, but on port 8080.
                wb.Navigate("http://" + _ip + ":8080");
                while (wb.ReadyState != WebBrowserReadyState.Complete)
                {
                    Application.DoEvents();
                    Thread.Sleep(100);
                }
                wb.Navigate("http://" + _ip + ":8080/dinfo.cgi");
                while (wb.ReadyState != WebBrowserReadyState.Complete)
                {
                    Application.DoEvents();
                    Thread.Sleep(100);
                }

                _device_FieryHTML = wb.DocumentText;
                wb.Dispose();
            }
            catch { }
            _autoEvent.Set();
        }

        /// <summary>
        /// Same pattern as the device page loader, for dcounter.cgi on the default port.
        /// </summary>
        private void GetCounterHTML_Normal()
        {
            _counters_NormalHTML = string.Empty;
            try
            {
                WebBrowser wb = new WebBrowser();
                wb.Navigate("http://" + _ip);
                while (wb.ReadyState != WebBrowserReadyState.Complete)
                {
                    Application.DoEvents();
                    Thread.Sleep(100);
                }
                wb.Navigate("http://" + _ip + "/dcounter.cgi");
                while (wb.ReadyState != WebBrowserReadyState.Complete)
                {
                    Application.DoEvents();
                    Thread.Sleep(100);
                }

                _counters_NormalHTML = wb.DocumentText;
                wb.Dispose();
            }
            catch { }
            _autoEvent.Set();
        }

        /// <summary>
        /// Port 8080 counterpart of GetCounterHTML_Normal.
        /// </summary>
        private void GetCounterHTML_Fiery()
        {
            _counters_FieryHTML = string.Empty;
            try
            {
                WebBrowser wb = new WebBrowser();
                wb.Navigate("http://" + _ip + ":8080");
                while (wb.ReadyState != WebBrowserReadyState.Complete)
                {
                    Application.DoEvents();
                    Thread.Sleep(100);
                }
                wb.Navigate("http://" + _ip + ":8080/dcounter.cgi");
                while (wb.ReadyState != WebBrowserReadyState.Complete)
                {
                    Application.DoEvents();
                    Thread.Sleep(100);
                }

                _counters_FieryHTML = wb.DocumentText;
                wb.Dispose();
            }
            catch { }
            _autoEvent.Set();
        }

        /// <summary>
        /// Same thread and event sequence as GetDeviceHTML, for the two counter pages.
        /// </summary>
        private void GetCountersHTML()
        {
            lock (_ip)
            {
                if (_autoEvent == null) _autoEvent = new AutoResetEvent(false);

                _autoEvent.Reset();
                Thread thr = new Thread(GetCounterHTML_Normal);
                thr.SetApartmentState(ApartmentState.STA);
                thr.Start();
                _autoEvent.WaitOne();

                _autoEvent.Reset();
                thr = new Thread(GetCounterHTML_Fiery);
                thr.SetApartmentState(ApartmentState.STA);
                thr.Start();
                _autoEvent.WaitOne();
                _autoEvent.Reset();
            }
        }

        #endregion

        #region ..:: Métodos Auxiliares ::..

        /// <summary>
        /// For example, -3 becomes 0 and 42 stays 42.
        /// </summary>
        private int SetMinZero(int value)
        {
            if (value < 0) return 0;
            else return value;
        }

        /// <summary>
        /// Parses the text after the first space. For write_value("101", 12345 that text is
        /// "12345", giving 12345. Without a space, IndexOf returns -1, so start is 0 and the whole
        /// text is parsed, which fails and gives 0.
        /// </summary>
        private int GetCounterNumber(string value)
        {
            int number = 0;

            int start = value.IndexOf(" ") + 1;
            int end = value.Length;
            int size = end - start;
            string counter_number = value.Substring(start, size);

            try
            {
                // A conversion failure is swallowed, so the result stays 0.
                number = Convert.ToInt32(counter_number);
            }
            catch { }
            return number;
        }

        #endregion
    }
}
