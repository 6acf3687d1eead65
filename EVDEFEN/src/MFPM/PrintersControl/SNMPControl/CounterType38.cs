/*
 * Reads page counters for this device family over SNMP and from the device's built-in web counter
 * page. GetCountersList first builds General and Print counters, each from a single SNMP OID, with
 * Mono set equal to Total. It then downloads counter.asp over HTTP, parses it with HtmlAgilityPack
 * and reads a Scan counter from a fixed table cell. Any HTTP or parse failure is written to a
 * trace, and the list still comes back with the two SNMP counters. The trace is created on the
 * first call and reused by later calls on the same instance.
 */
using HtmlAgilityPack;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl
{
    /// <summary>
    /// Trabalha com a Ricoh SP 3710SF e Ricoh M 320F
    /// </summary>
    public class CounterType38 : IRicohCounterBehavior
    {
        private string _ipAddress;
        private bool _inode;
        private string _community;
        /// <summary>
        /// Created lazily inside GetCountersList and reused afterwards, so only the first call pays
        /// for opening it.
        /// </summary>
        private Commons.Core.TraceControl.Trace trace = null;

        public CounterType38(string ip, bool inode, string snmpCommunity)
        {
            _ipAddress = ip;
            _inode = inode;
            _community = snmpCommunity;

            Commons.SettingsMFPM.Settings_MFPM configuracoes = Commons.SettingsMFPM.Settings_MFPM.Instance;
        }

        /// <summary>
        /// Retorna a lista de contadores / tipos
        /// </summary>
        /// <returns></returns>
        public List<Counter> GetCountersList()
        {
            List<Counter> cListR = new List<Counter>();
            int i;
            bool b;

            if (trace == null)
            {
                trace = new Commons.Core.TraceControl.Trace(Commons.SettingsMFPM.Settings_MFPM.Instance.TraceFolder, "Contadores da Ricoh SP 3710SF ou Ricoh M 320F");
            }

            //Contador General
            Counter c = new Counter(CounterType.General);
            // If the reply is not a whole number, TryParse fails and Total keeps whatever the
            // Counter constructor set.
            b = Int32.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.2.1.43.10.2.1.4.1.1"), out i);
            if (b)
                c.Total = i;

            // No colour split is made for this model, so the whole total is reported as mono.
            c.Mono = c.Total; //MONO
            cListR.Add(c);

            //Contador Print
            c = new Counter(CounterType.Print);
            b = Int32.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.367.3.2.1.2.19.2.0"), out i);
            if (b)
                c.Total = i;
            c.Mono = c.Total; //MONO
            cListR.Add(c);


            /*<Obtem os dados de contagem de scans de alguns modelos>*/
            /* Ricoh SP 3710SF
             * Ricoh M 320F
             * URL: http://meucomputadorip/counter.asp?Lang=en-us */


            string url = "http://" + this._ipAddress + "/counter.asp?Lang=en-us";

            try
            {
                var request = WebRequest.CreateHttp(url);

                string html;
                using (var response2 = request.GetResponse())
                using (var dataStream2 = response2.GetResponseStream())
                using (var reader2 = new StreamReader(dataStream2))
                {
                    //<Load HTML from printer>
                    html = reader2.ReadToEnd();
                }

                HtmlDocument htmlDoc = new HtmlDocument();
                htmlDoc.LoadHtml(html); 

                //<Get scan number>
                c = new Counter(CounterType.Scan); 
                HtmlNodeCollection htmlNodeCollection = null;
                // Selects the second cell of the third row of any table whose text contains 'Page
                // Counter'. Only the first match is used below. SelectNodes returns null rather
                // than an empty collection when nothing matches.
                htmlNodeCollection = htmlDoc.DocumentNode.SelectNodes("//table[contains(.,'Page Counter')]//tr[position()=3]/td[position()=2]"); 

                if (htmlNodeCollection != null)
                {  
                        // Convert.ToInt32 throws on text such as "1,234" or an empty cell. The
                        // catch below handles it, and in that case the Scan counter is not added.
                        c.Total = Convert.ToInt32(htmlNodeCollection[0].InnerHtml.Trim());
                
                }

                // When no cell matched, the Scan counter is still added, with the Total left by
                // the constructor.
                c.Mono = c.Total; 
                cListR.Add(c);

            }
            catch (Exception e)
            {
                // Only the Scan counter is lost here, because General and Print were added to
                // cListR before the try block.
                this.trace.Write("Não foi possível obter a lista de contadores scanner");
                this.trace.Write(e.Message);
                this.trace.Write(e.StackTrace);
            }
            /*</Obtem os dados de contagem de scans de alguns modelos>*/
            return cListR;
        }
    }
}
