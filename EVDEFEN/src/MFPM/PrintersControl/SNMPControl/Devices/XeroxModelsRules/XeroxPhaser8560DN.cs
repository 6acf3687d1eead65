/*
 * Builds a list of counters for one device from SNMP readings plus three colour-level values taken
 * from the device's web page. The general counter derives Color as total minus mono. The duplex
 * counter reads mono, colour and total from separate OIDs. The three colour-level counters take
 * their totals from the array returned by getCounterColorLevel_1. Only counters with a positive
 * total are added, so a page that cannot be parsed leaves the colour-level counters out.
 */
using System;
using System.Collections.Generic;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.XeroxModelsRules
{
    public class XeroxPhaser8560DN : IXeroxCounterBehavior
    {
        private string _ip;
        private string _community;
        public XeroxPhaser8560DN(string ip, string community)
        {
            _ip = ip;
            _community = community;
        }

        public List<Counter> GetCountersList()
        {
            List<Counter> list = new List<Counter>();

            int tmpInt = 0;
            bool isValid = false;
            Counter counter = new Counter();

            //Impressao Geral - Preto, Colorido e Total
            counter = new Counter(CounterType.General);
            isValid = Int32.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.2.1.43.10.2.1.4.1.1"), out tmpInt);//impressao total
            if (isValid) { counter.Total = tmpInt; }
            isValid = Int32.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.253.8.53.13.2.1.6.1.20.34"), out tmpInt);//impressao monocromatica
            if (isValid) { counter.Mono = tmpInt; }
            // Colour is not read directly: a total of 5000 with mono 3200 gives Color 1800.
            counter.Color = counter.Total - counter.Mono;
            if (counter.Total > 0) { list.Add(counter); }

            //Impressao Geral - Duplex
            counter = new Counter(CounterType.Duplex);
            isValid = Int32.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.253.8.53.13.2.1.6.1.20.9"), out tmpInt);//impressao mono duplex
            if (isValid) { counter.Mono = tmpInt; }
            isValid = Int32.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.253.8.53.13.2.1.6.1.20.31"), out tmpInt);//impressao colorida duplex
            if (isValid) { counter.Color = tmpInt; }
            isValid = Int32.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.253.8.53.13.2.1.6.1.20.16"), out tmpInt);//impressao total duplex
            // The duplex Total is its own reading, not the sum of Mono and Color.
            if (isValid) { counter.Total = tmpInt; }
            if (counter.Total > 0) { list.Add(counter); }

            //Niveis de Cores 1
            int[] arrayValues = new int[3];
            // Indexes 0, 1 and 2 of the returned array fill the first, second and third
            // colour-level counters, and any level left at 0 is skipped.
            arrayValues = getCounterColorLevel_1();
            counter = new Counter(CounterType.ColorLevel_01);
            counter.Total = arrayValues[0];
            if (counter.Total > 0) { list.Add(counter); }
            counter = new Counter(CounterType.ColorLevel_02);
            counter.Total = arrayValues[1];
            if (counter.Total > 0) { list.Add(counter); }
            counter = new Counter(CounterType.ColorLevel_03);
            counter.Total = arrayValues[2];
            if (counter.Total > 0) { list.Add(counter); }

            //Retorna a lista
            return list;
        }

        /// <summary>
        /// Fetches the device's usage profile page over HTTP and cuts out the text between two
        /// section markers. It then pulls three integers from the table cells that follow the
        /// labels ending in "vel 1:", "vel 2:" and "vel 3:".
        /// </summary>
        private int[] getCounterColorLevel_1()
        {
            int[] values = new int[3];
            HttpInspector httpObj = new HttpInspector("http://" + _ip + "/UE/view_usage_profile_page");
            string htmlTemp = httpObj.RequestHTML();

            // If either section marker is missing, the colour levels are left at zero and the
            // SNMP counters already gathered are kept.
            int startPos = htmlTemp.ToLower().IndexOf("medidores de faturamento");
            if (startPos < 0) { return values; }
            int endPos = htmlTemp.ToLower().IndexOf("percentual de uso pelo modo de qualidade de impress",startPos);
            if (endPos < 0) { return values; }
            // All later searches run on this slice, so matching labels elsewhere on the page are
            // ignored.
            string htmlCutted = htmlTemp.Substring(startPos, endPos - startPos);
            try
            {
                // The start offset skips the label and the following opening cell tag, and the
                // value runs to the next closing cell tag. Spaces are removed before conversion,
                // so " 1 234" becomes 1234.
                startPos = htmlCutted.ToLower().IndexOf("vel 1: </td>") + "vel 1: </td><td> ".Length;
                endPos = htmlCutted.ToLower().IndexOf("</td>", startPos);
                string valueTemp = htmlCutted.Substring(startPos, endPos - startPos).Replace(" ", "");
                values[0] = Convert.ToInt32(valueTemp);
            }
            catch { }
            // Each level is parsed in its own try block, so a missing label or non-numeric text
            // leaves 0 in that slot without stopping the others.
            try
            {
                startPos = htmlCutted.ToLower().IndexOf("vel 2: </td>") + "vel 2: </td><td> ".Length;
                endPos = htmlCutted.ToLower().IndexOf("</td>", startPos);
                string valueTemp = htmlCutted.Substring(startPos, endPos - startPos).Replace(" ", "");
                values[1] = Convert.ToInt32(valueTemp);
            }
            catch { }
            try
            {
                startPos = htmlCutted.ToLower().IndexOf("vel 3: </td>") + "vel 3: </td><td> ".Length;
                endPos = htmlCutted.ToLower().IndexOf("</td>", startPos);
                string valueTemp = htmlCutted.Substring(startPos, endPos - startPos).Replace(" ", "");
                values[2] = Convert.ToInt32(valueTemp);
            }
            catch { }

            return values;
        }
    }
}
