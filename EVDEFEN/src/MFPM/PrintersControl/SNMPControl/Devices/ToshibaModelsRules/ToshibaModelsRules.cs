/*
 * Reads Toshiba counters by fetching the device's TopAccess counter page over HTTP and pulling
 * numbers from the JavaScript array literals in it, then adds one general counter read over SNMP.
 * Both classes use the same parsing steps. They cut the page from the first "BODY" to the next
 * "</BODY>", and take the text between "szTableData = new String" and the next semicolon. They
 * strip quotes, parentheses and braces, turn every "-" into "0", and split on commas. Fixed
 * positions in the resulting array are then summed into copy, print, fax and scan counters. The
 * two classes differ only in which positions they read and whether Color is filled.
 */
using System;
using System.Collections.Generic;
using EVDEFEN.Commons.Core.TraceControl;
using EVDEFEN.MFPM.PrintersControl.SNMPControl;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.ToshibaModelsRules
{
    public class ToshibaeStudio165 : IToshibaCounterBehavior
    {
        //HTTP
        private string _ipAddress;
        private string _httpUser;
        private string _httpPass;
        private string _urlCounterStatistics;
        private string _community;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="ip"></param>
        /// <param name="httpPass"></param>
        /// <param name="httpUser"></param>
        /// <param name="community"></param>
        public ToshibaeStudio165(string ip, string httpPass, string httpUser, string community)
        {
            _httpPass = httpPass;
            _httpUser = httpUser;
            _ipAddress = ip;
            _community = community;
            // The counter page is always on port 8080 of the device address.
            _urlCounterStatistics = "http://" + _ipAddress + ":8080/TopAccess/Counter/TotalCount/List.htm";
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="ip"></param>
        /// <param name="community"></param>
        public ToshibaeStudio165(string ip, string community)
        {
            // Leaves the HTTP credentials null. The URL is built the same way as in the
            // four-argument constructor.
            _httpPass = null;
            _httpUser = null;
            _ipAddress = ip;
            _community = community;
            _urlCounterStatistics = "http://" + _ipAddress + ":8080/TopAccess/Counter/TotalCount/List.htm";
        }

        /// <summary>
        /// Obter contadores atraves do HTTP
        /// </summary>
        public List<Counter> GetCountersList()
        {
            // The returned page is searched directly, and the method expects both the BODY markers
            // and the szTableData text to be present.
            HttpInspector _httpCountersInspector = new HttpInspector(_urlCounterStatistics);
            String _counterContent = _httpCountersInspector.RequestHTML();

            List<Counter> _counterList = new List<Counter>();

            // The first table is the first szTableData array found after the first "BODY" match.
            int _begin = _counterContent.IndexOf("BODY");
            int _end = _counterContent.IndexOf(@"</BODY>", _begin);
            string _lines = _counterContent.Substring(_begin, _end - _begin);

            // _begin moves past the search text itself, so the slice starts at the array's opening
            // bracket and ends just before the semicolon that ends the statement.
            _begin = _lines.IndexOf(@"szTableData = new String") + (@"szTableData = new String").Length;
            _end = _lines.IndexOf(@";", _begin);

            string _szCounters = _lines.Substring(_begin, _end - _begin);
            // Example: ("12","-","7") becomes 12,0,7 and splits into three fields. Turning a "-"
            // cell into 0 lets Convert.ToInt32 parse it.
            _szCounters = _szCounters.Replace("\"", "");
            _szCounters = _szCounters.Replace("(", "");
            _szCounters = _szCounters.Replace(")", "");
            _szCounters = _szCounters.Replace("{", "");
            _szCounters = _szCounters.Replace("}", "");
            _szCounters = _szCounters.Replace("-", "0");

            string[] layOut = _szCounters.Split(',');

            //COPIAS
            Counter _count = new Counter();
            _count.DateTimeRead = DateTime.Now;
            _count.Type = CounterType.Copy;
            // Positions are fixed: copy mono is field 13, and color is fields 1 plus 7. Example:
            // fields 13 = 500, 1 = 20 and 7 = 30 give mono 500, color 50 and total 550. A page
            // with fewer fields throws IndexOutOfRangeException.
            _count.Mono = Convert.ToInt32(layOut[13]);
            _count.Color = Convert.ToInt32(layOut[1]) + Convert.ToInt32(layOut[7]);
            _count.Total = _count.Mono + _count.Color;
            // Counters whose total is zero are left out of the list.
            if (_count.Total != 0)
                _counterList.Add(_count);
            //IMPRESSOES
            _count = new Counter();
            _count.DateTimeRead = DateTime.Now;
            _count.Type = CounterType.Print;
            _count.Mono = Convert.ToInt32(layOut[15]);
            _count.Color = Convert.ToInt32(layOut[3]) + Convert.ToInt32(layOut[9]);
            _count.Total = _count.Color + _count.Mono;
            if (_count.Total != 0)
                _counterList.Add(_count);
            //FAX
            _count = new Counter();
            _count.DateTimeRead = DateTime.Now;
            _count.Type = CounterType.FaxReceived;
            _count.Mono = Convert.ToInt32(layOut[14]);
            _count.Color = Convert.ToInt32(layOut[2]) + Convert.ToInt32(layOut[8]);
            _count.Total = _count.Color + _count.Mono;
            if (_count.Total != 0)
                _counterList.Add(_count);

            // The scan table is searched from the "Scan Counter" text in the full page. It is
            // therefore the first szTableData after that heading, not the first one in the page.
            _begin = _counterContent.IndexOf("Scan Counter");
            _end = _counterContent.IndexOf(@"</BODY>", _begin);
            _lines = _counterContent.Substring(_begin, _end - _begin);
            _begin = _lines.IndexOf(@"szTableData = new String") + (@"szTableData = new String").Length;
            _end = _lines.IndexOf(@";", _begin);

            _szCounters = _lines.Substring(_begin, _end - _begin);
            _szCounters = _szCounters.Replace("\"", "");
            _szCounters = _szCounters.Replace("(", "");
            _szCounters = _szCounters.Replace(")", "");
            _szCounters = _szCounters.Replace("{", "");
            _szCounters = _szCounters.Replace("}", "");
            _szCounters = _szCounters.Replace("-", "0");

            layOut = _szCounters.Split(',');

            //scan
            _count = new Counter();
            _count.DateTimeRead = DateTime.Now;
            _count.Type = CounterType.Scan;
            _count.Mono = Convert.ToInt32(layOut[14]);
            _count.Color = Convert.ToInt32(layOut[4]) + Convert.ToInt32(layOut[9]);
            _count.Total = _count.Mono + _count.Color;
            if (_count.Total != 0)
                _counterList.Add(_count);

            //General
            _count = new Counter();
            _count.Type = CounterType.General;
            // The general counter uses the standard Printer MIB marker life count and sets only
            // Total. int.Parse makes an empty reply from ReadOID throw a FormatException out of
            // this method.
            _count.Total = int.Parse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.2.1.43.10.2.1.4.1.1"));
            if (_count.Total != 0)
                _counterList.Add(_count);

            return _counterList;
        }
    }

    public class ToshibaeStudio451c : IToshibaCounterBehavior
    {
        //HTTP
        private string _ipAddress;
        private string _httpUser;
        private string _httpPass;
        private string _urlCounterStatistics;
        private string _community;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="ip"></param>
        /// <param name="httpPass"></param>
        /// <param name="httpUser"></param>
        /// <param name="community"></param>
        public ToshibaeStudio451c(string ip, string httpPass, string httpUser, string community)
        {
            _httpPass = httpPass;
            _httpUser = httpUser;
            _ipAddress = ip;
            _community = community;
            _urlCounterStatistics = "http://" + _ipAddress + ":8080/TopAccess/Counter/TotalCount/List.htm";
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="ip"></param>
        /// <param name="community"></param>
        public ToshibaeStudio451c(string ip, string community)
        {
            // Leaves the HTTP credentials null. The URL is built the same way as in the
            // four-argument constructor.
            _httpPass = null;
            _httpUser = null;
            _ipAddress = ip;
            _community = community;
            _urlCounterStatistics = "http://" + _ipAddress + ":8080/TopAccess/Counter/TotalCount/List.htm";
        }

        /// <summary>
        /// Obter contadores atraves do HTTP
        /// </summary>
        public List<Counter> GetCountersList()
        {
            HttpInspector _httpCountersInspector = new HttpInspector(_urlCounterStatistics);
            String _counterContent = _httpCountersInspector.RequestHTML();

            List<Counter> _counterList = new List<Counter>();

            int _begin = _counterContent.IndexOf("BODY");
            int _end = _counterContent.IndexOf(@"</BODY>", _begin);
            string _lines = _counterContent.Substring(_begin, _end - _begin);

            _begin = _lines.IndexOf(@"szTableData = new String") + (@"szTableData = new String").Length;
            _end = _lines.IndexOf(@";", _begin);

            string _szCounters = _lines.Substring(_begin, _end - _begin);
            _szCounters = _szCounters.Replace("\"", "");
            _szCounters = _szCounters.Replace("(", "");
            _szCounters = _szCounters.Replace(")", "");
            _szCounters = _szCounters.Replace("{", "");
            _szCounters = _szCounters.Replace("}", "");
            _szCounters = _szCounters.Replace("-", "0");

            string[] layOut = _szCounters.Split(',');

            //COPIAS
            Counter _count = new Counter(CounterType.Copy);
            _count.DateTimeRead = DateTime.Now;
            // This model fills only Mono and copies it into Total, so Color stays unset on every
            // counter here.
            _count.Mono = Convert.ToInt32(layOut[13]);
            _count.Total = _count.Mono;
            if (_count.Total != 0) _counterList.Add(_count);
            //IMPRESSOES
            _count = new Counter(CounterType.Print);
            _count.DateTimeRead = DateTime.Now;
            // Print mono is the sum of fields 15 and 16, for example 300 + 40 = 340.
            _count.Mono = Convert.ToInt32(layOut[15]) + Convert.ToInt32(layOut[16]);
            _count.Total = _count.Mono;
            if (_count.Total != 0) _counterList.Add(_count);
            //FAX
            _count = new Counter(CounterType.FaxReceived);
            _count.DateTimeRead = DateTime.Now;
            _count.Mono = Convert.ToInt32(layOut[14]);
            _count.Total = _count.Mono;
            if (_count.Total != 0) _counterList.Add(_count);

            _begin = _counterContent.IndexOf("Scan Counter");
            _end = _counterContent.IndexOf(@"</BODY>", _begin);
            _lines = _counterContent.Substring(_begin, _end - _begin);
            _begin = _lines.IndexOf(@"szTableData = new String") + (@"szTableData = new String").Length;
            _end = _lines.IndexOf(@";", _begin);

            _szCounters = _lines.Substring(_begin, _end - _begin);
            _szCounters = _szCounters.Replace("\"", "");
            _szCounters = _szCounters.Replace("(", "");
            _szCounters = _szCounters.Replace(")", "");
            _szCounters = _szCounters.Replace("{", "");
            _szCounters = _szCounters.Replace("}", "");
            _szCounters = _szCounters.Replace("-", "0");

            layOut = _szCounters.Split(',');

            //scan
            _count = new Counter();
            _count.DateTimeRead = DateTime.Now;
            _count.Type = CounterType.Scan;
            // Scan mono comes from field 3 of the scan table alone.
            _count.Mono = Convert.ToInt32(layOut[3]);
            _count.Total = _count.Mono;
            if (_count.Total != 0) _counterList.Add(_count);

            //General
            _count = new Counter();
            _count.Type = CounterType.General;
            // As in ToshibaeStudio165, an empty SNMP reply makes int.Parse throw. Here Mono is
            // also set to the total.
            _count.Total = int.Parse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.2.1.43.10.2.1.4.1.1"));
            _count.Mono = _count.Total;
            if (_count.Total != 0) _counterList.Add(_count);

            return _counterList;
        }
    }
}
